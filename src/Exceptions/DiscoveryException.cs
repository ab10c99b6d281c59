namespace Jalridex.Mddso.Containers.Exceptions;

/// <summary>
/// An image or scan that discovery cannot go on with.
/// </summary>
public class DiscoveryException(string message) : Exception(message);
