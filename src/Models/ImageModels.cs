using Jalridex.Mddso.Containers.Properties;

namespace Jalridex.Mddso.Containers.Models;

/// <summary>
/// What the image handler needs to reach one image; which values count depends on the protocol.
/// </summary>
public class ImageConfig
{
    public required Image Image { get; init; }
    public string? Workspace { get; init; }
    public string? RegistryEndpoint { get; init; }
    public string? Domain { get; init; }
    public AmazonEcrServiceProviderProperties? AmazonEcrServiceProviderProperties { get; init; }
}

public class Image
{
    public required string Name { get; init; }

    /// <summary>
    /// A tag, or the digest of a manifest.
    /// </summary>
    public string? Tag { get; set; }

    /// <summary>
    /// The digest of a blob.
    /// </summary>
    public string? Hash { get; init; }
}

public class ImageCredentials
{
    public required string AuthToken { get; init; }
}

/// <summary>
/// The config blob of an image.
/// </summary>
public class Config
{
    public required string Url { get; init; }
    public string? Digest { get; init; }
    public long Size { get; init; }
}

public class ContainersDiscoveryStorageMessage<T> { }
