using Mddso.Common.Container.Registry.Models;
using Mddso.Common.Events.Discovery;
using Mddso.Common.Models;
using jalridex.mdcs.common;
using Jalridex.Mddso.Containers.Handlers;
using Jalridex.Mddso.Containers.Models;

namespace Jalridex.Mddso.Containers.Helpers;

/// <summary>
/// The data flow fixes the order: GetImageConfig, then GetManifestForImageConfig, then
/// GetLayersForImageConfig, and then one of the two discovery paths. The regular path takes only
/// layers. The archive path also needs the config and the auth token.
/// </summary>
public interface IDiscoveryHelper
{
    /// <summary>
    /// Handles the protocol-specific discovery process for the given image layers.
    /// </summary>
    /// <param name="protocolType">The protocol (e.g., Azure, Harbor).</param>
    /// <param name="layers">The list of image layers.</param>
    /// <param name="imageConfig">The image configuration.</param>
    /// <param name="scanMessageId">A scan message id (if any).</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    /// <returns>A task that represents the asynchronous operation.</returns>
    Task ContentsRegularDiscovery(
        ProtocolType protocolType,
        IEnumerable<Layer> layers,
        ImageConfig imageConfig,
        string scanMessageId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The parameter order differs from ContentsRegularDiscovery: image config comes before layers
    /// here. Config and authToken are also required here.
    /// </summary>
    Task ContentsImageArchiveDiscovery(
        ProtocolType protocolType,
        ImageConfig imageConfig,
        IEnumerable<Layer> layers,
        Config config,
        string scanMessageId,
        string authToken,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Same inputs as ContentsImageArchiveDiscovery except the scan message id. It is synchronous
    /// and returns the download description instead of starting discovery.
    /// </summary>
    DockerImageDownloadObjectInformation BuildImageDownloadInformation(
        ProtocolType protocolType,
        ImageConfig imageConfig,
        IEnumerable<Layer> layers,
        Config config,
        string authToken);

    /// <summary>
    /// Extracts and validates image configuration from discovery data.
    /// </summary>
    /// <param name="protocolType">The protocol (e.g., Azure, Harbor).</param>
    /// <param name="discoveryData">The data used to configure the image discovery.</param>
    /// <param name="storageResourcesHandler">Handler for storage resources, if applicable.</param>
    /// <param name="azureAuthType">Indicates if Azure Auth is Basic.</param>
    /// <param name="logger">Logger for error logging.</param>
    /// <param name="cancellationToken">
    /// A cancellation token that can be used to cancel the operation
    /// </param>
    /// <returns>A task that returns the image configuration.</returns>
    Task<ImageConfig> GetImageConfig<T>(
        ProtocolType protocolType,
        DiscoveryData discoveryData,
        IStorageResourcesHandler storageResourcesHandler,
        AzureAuthType azureAuthType,
        Microsoft.Extensions.Logging.ILogger<T> logger,
        CancellationToken cancellationToken);

    /// <summary>
    /// Fetches the manifest for the image based on the protocol-specific logic.
    /// </summary>
    /// <param name="protocolType">The protocol (e.g., Azure, Harbor).</param>
    /// <param name="imageConfig">Image configuration.</param>
    /// <param name="cancellationToken">A token to monitor for cancellation.</param>
    /// <returns>A task representing the asynchronous operation. The result is a <see cref="RegistryManifest"/>.</returns>
    Task<RegistryManifest> GetManifestForImageConfig(
        ProtocolType protocolType,
        ImageConfig imageConfig,
        CancellationToken cancellationToken);

    /// <summary>
    /// Fetches the layers from the image manifest based on the protocol-specific logic.
    /// </summary>
    /// <param name="protocolType">The protocol (e.g., Azure, Harbor).</param>
    /// <param name="imageConfig">Image configuration.</param>
    /// <param name="manifest">Manifest for the image.</param>
    /// <param name="cancellationToken">
    /// A cancellation token that can be used to cancel the operation
    /// </param>
    Task<IEnumerable<Layer>> GetLayersForImageConfig(
        ProtocolType protocolType,
        ImageConfig imageConfig,
        RegistryManifest manifest,
        CancellationToken cancellationToken);

    /// <summary>
    /// Centralized exception handling for discovery.
    /// </summary>
    /// <param name="logger">Logger for error logging.</param>
    /// <param name="exception">The exception.</param>
    /// <param name="errors">The list of errors already encountered.</param>
    /// <returns>A formatted DiscoveryRequestFinishedInformation.</returns>
    DiscoveryRequestFinishedInformation ExceptionHandler<T>(
        Microsoft.Extensions.Logging.ILogger<T> logger,
        Exception exception,
        IEnumerable<string> errors);

    /// <summary>
    /// T only sets the payload type of the returned message; the metadata arrives as a plain
    /// string.
    /// </summary>
    Task<ContainersDiscoveryStorageMessage<T>> GetStorageMessage<T>(
        string storageMetadata,
        ProtocolType protocolType,
        CancellationToken cancellationToken = default);
}
