/*
 * Declares how one registry image is read for any supported protocol. GetManifest fetches the
 * manifest with an auth token, then GetLayersForImage and BuildConfigInfo derive the layers and
 * the config from that manifest. ListTags pages through tags using credentials.
 */
using Mddso.Common.Container.Registry.Models;
using Mddso.Common.Models;
using Mddso.Common.Models.Pagination;
using Jalridex.Mddso.Containers.Helpers;
using Jalridex.Mddso.Containers.Models;

namespace Jalridex.Mddso.Containers.Handlers.Interfaces;

public interface IImageHandler
{
    Task<IEnumerable<Layer>> GetLayersForImage(ProtocolType protocolType, RegistryManifest manifest, ImageConfig imageConfig,
        CancellationToken cancellationToken = default);

    Task<RegistryManifest> GetManifest(ProtocolType protocolType, string authToken, ImageConfig imageConfig,
        CancellationToken cancellationToken = default);
    Config BuildConfigInfo(ImageConfig imageConfig, ProtocolType protocolType, RegistryManifest manifest,
        CancellationToken cancellationToken = default);
    /// <summary>
    /// Pagination defaults to null, so callers may leave it out.
    /// </summary>
    Task<ListTagsRegistryResponse> ListTags(
        ProtocolType protocolType,
        ImageCredentials imageCredentials,
        ImageConfig imageConfig,
        Pagination pagination = null,
        CancellationToken cancellationToken = default);
}
