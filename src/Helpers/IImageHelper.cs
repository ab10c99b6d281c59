/*
 * Declares manifest helpers: building auth header lists, deserializing manifest bodies, checking
 * media types, pulling a digest out of a manifest list, and matching an OS and architecture
 * against a desired or unknown platform.
 */
using Mddso.Common.Container.Registry.Models;
using Jalridex.Mddso.Containers.Helpers.DockerHub;

namespace Jalridex.Mddso.Containers.Helpers;

public interface IImageHelper
{
    List<object> GetAuthHeadersList(string authenticationType, string authToken);

    RegistryManifest DeserializeManifest(string manifestBody);

    void ValidateManifestMediaType(string mediaType);

    string ExtractDigestFromManifestList(string manifestBody);

    bool IsManifestList(string mediaType);
    bool IsUnknownPlatform(string os, string architecture);
    bool IsDesiredPlatform(string os, string architecture, string desiredOs, string desiredArch);
}
