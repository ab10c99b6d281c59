using Jalridex.Mddso.Containers.Models;

namespace Jalridex.Mddso.Containers.Helpers;

/// <summary>
/// The values a registry URL is built from; which ones count depends on the protocol.
/// </summary>
public class ImageDetails
{
    public required Image Image { get; init; }
    public string? RegistryEndpoint { get; init; }
    public string? Domain { get; init; }
    public string? Workspace { get; init; }
    public string? RegistryId { get; init; }
    public string? Region { get; init; }
    public bool IsPrivate { get; init; }
}

public class ProtocolValidatorResult { }
