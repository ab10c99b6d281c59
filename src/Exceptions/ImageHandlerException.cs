namespace Jalridex.Mddso.Containers.Exceptions;

/// <summary>
/// A registry answer that the image handler cannot use.
/// </summary>
public class ImageHandlerException(string message) : Exception(message);
