/*
 * Prepares manifest requests and reads what registries send back. GetAuthHeadersList adds one
 * Accept entry for each supported media type, so a registry may answer with a single-image
 * manifest or with a list of per-platform manifests. ValidateManifestMediaType accepts both kinds
 * and IsManifestList tells them apart. For a list, ExtractDigestFromManifestList chooses one
 * entry's digest, which can then be fetched as a single manifest.
 */
using System.Text.Json;
using Mddso.Common.Constants;
using Mddso.Common.Container.Registry.Models;
using Jalridex.Mddso.Containers.Exceptions;

namespace Jalridex.Mddso.Containers.Helpers;

/// <summary>
/// Reads registry manifests: single-image manifests and the lists that point at one per platform.
/// </summary>
public sealed class ImageHelper(IHttpClientHelper httpClientHelper) : IImageHelper
{
    /// <summary>
    /// These two types and the two list types below are the only ones ValidateManifestMediaType
    /// accepts.
    /// </summary>
    private static readonly string[] ManifestMediaTypes =
    [
        "application/vnd.docker.distribution.manifest.v2+json",
        "application/vnd.oci.image.manifest.v1+json",
    ];

    private static readonly string[] ManifestListMediaTypes =
    [
        "application/vnd.docker.distribution.manifest.list.v2+json",
        "application/vnd.oci.image.index.v1+json",
    ];

    /// <inheritdoc />
    public List<object> GetAuthHeadersList(string authenticationType, string authToken)
    {
        // The type name must match an AuthenticationEnumType member exactly, or Enum.Parse throws
        // ArgumentException. An empty token leaves the list without an Authorization entry, so it
        // holds only the Accept values.
        var headers = HttpClientHelper.AuthenticationHeaders(Enum.Parse<AuthenticationEnumType>(authenticationType), authToken);
        // Four Accept values are added, the manifest types first and then the list types, all
        // without quality values.
        foreach (var mediaType in ManifestMediaTypes.Concat(ManifestListMediaTypes))
        {
            httpClientHelper.AppendHeader(headers, httpClientHelper.CreateMediaTypeHeader(mediaType));
        }
        return headers;
    }

    /// <inheritdoc />
    public RegistryManifest DeserializeManifest(string manifestBody) =>
        JsonSerializer.Deserialize<RegistryManifest>(manifestBody, JsonSerializerOptions.Web);

    /// <inheritdoc />
    public void ValidateManifestMediaType(string mediaType)
    {
        // The comparison is exact and case-sensitive. A null media type matches neither array and
        // throws ImageHandlerException.
        if (!ManifestMediaTypes.Contains(mediaType) && !IsManifestList(mediaType))
        {
            throw new ImageHandlerException($"Unsupported manifest media type '{mediaType}'.");
        }
    }

    /// <summary>
    /// Picks the linux/amd64 manifest; without one, the first manifest whose platform is known.
    /// </summary>
    /// <inheritdoc />
    public string ExtractDigestFromManifestList(string manifestBody)
    {
        // A JSON null, or a body with no "manifests" field, gives an empty list, which leads to
        // the exception below.
        var manifests = JsonSerializer.Deserialize<ManifestList>(manifestBody, JsonSerializerOptions.Web)?.Manifests ?? [];
        // An entry is dropped only when both fields are "unknown". An entry with a null platform
        // is kept, because null is not equal to "unknown".
        var known = manifests.Where(entry => !IsUnknownPlatform(entry.Platform?.Os, entry.Platform?.Architecture)).ToList();
        // For the entries [unknown/unknown, linux/arm64, linux/amd64] the amd64 digest is chosen.
        // Without the amd64 entry, arm64 is chosen as the first known entry in list order.
        var chosen = known.FirstOrDefault(entry => IsDesiredPlatform(entry.Platform?.Os, entry.Platform?.Architecture, "linux", "amd64"))
                     ?? known.FirstOrDefault()
                     ?? throw new ImageHandlerException("The manifest list holds no manifest for a known platform.");
        return chosen.Digest;
    }

    /// <inheritdoc />
    public bool IsManifestList(string mediaType) => ManifestListMediaTypes.Contains(mediaType);

    /// <inheritdoc />
    public bool IsUnknownPlatform(string os, string architecture) => os == "unknown" && architecture == "unknown";

    /// <inheritdoc />
    public bool IsDesiredPlatform(string os, string architecture, string desiredOs, string desiredArch) =>
        os == desiredOs && architecture == desiredArch;

    /// <summary>
    /// These records are filled through their constructor parameters, with names matched without
    /// regard to case. Fields such as mediaType and size are not read.
    /// </summary>
    private sealed record ManifestList(List<ManifestListEntry> Manifests);

    private sealed record ManifestListEntry(string Digest, Platform Platform);

    private sealed record Platform(string Os, string Architecture);
}
