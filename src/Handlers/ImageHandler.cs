/*
 * Talks to container registries for one image: it fetches the image's manifest (choosing a tag
 * when none is given), follows a manifest list to a single manifest, builds the download URL of
 * each layer blob and of the config blob, and lists tags with optional paging. Each public method
 * first turns the protocol type and ImageConfig into a provider-specific properties object with
 * ComposeServiceProviderProperties. Every URL then comes from BuildServiceProviderUrl, which
 * copies that provider's fields into the endpoint builder's request. GetLayersForImage and
 * BuildConfigInfo take the manifest that GetManifest returns, so GetManifest is called first.
 * GetManifest may also write a resolved tag into the caller's image. The only shared state is the
 * static certificate status used by every request.
 */
using Microsoft.Extensions.Logging;
using Mddso.Common.Container.Registry.Models;
using Mddso.Common.Extensions;
using Mddso.Common.Helpers;
using Mddso.Common.Models.Pagination;
using Jalridex.Mddso.Containers.EventBus;
using Jalridex.Mddso.Containers.Exceptions;
using Jalridex.Mddso.Containers.Handlers.Interfaces;
using Jalridex.Mddso.Containers.Helpers;
using Jalridex.Mddso.Containers.Models;
using Jalridex.Mddso.Containers.Properties;
using Jalridex.Mddso.Containers.Classes;
using System.Net.Http;
using System.Threading;
using System.Net;
using Mddso.Common.Classes;
using Mddso.Common.Events.Discovery;
using jalridex.mdss.eventbus.common;
using Mddso.Common.Models;

namespace Jalridex.Mddso.Containers.Handlers;

public sealed class ImageHandler : IImageHandler
{
    /// <summary>
    /// Read once, when the type is initialised, so a later change to the environment setting is not
    /// seen by this process.
    /// </summary>
    private static readonly bool IsSSLCertificateValidationDisabled = CommonEnvironmentVariables.IsSslCertificateValidationIgnored;
    private readonly IRegistryApiEndpointBuilder _registryApiEndpointBuilder;
    private readonly IEventBusService _eventBusService;

    private readonly IHttpClientHelper _httpClientHelper;
    private readonly IImageHelper _imageHelper;
    private readonly IEventBusTenantProvider _eventBusTenantProvider;
    private readonly ILogger<ImageHandler> _logger;
    /// <summary>
    /// One shared status object is passed to every manifest and tag request, whatever protocol the
    /// caller passes in.
    /// </summary>
    private static readonly ContainerCertificateStatus ContainerCertificates = new ContainerCertificateStatus
    {
        ProtocolType = ProtocolType.JFrog,
        IsSSLCertificateValidationDisabled = IsSSLCertificateValidationDisabled
    };

    /// <summary>
    /// Dependencies are stored as given; none is checked for null here.
    /// </summary>
    public ImageHandler(IRegistryApiEndpointBuilder registryApiEndpointBuilder, IEventBusService eventBusService, IHttpClientHelper httpClientHelper, IImageHelper imageHelper, IEventBusTenantProvider eventBusTenantProvider, ILogger<ImageHandler> logger)
    {
        _registryApiEndpointBuilder = registryApiEndpointBuilder;
        _eventBusService = eventBusService;
        _httpClientHelper = httpClientHelper;
        _imageHelper = imageHelper;
        _eventBusTenantProvider = eventBusTenantProvider;
        _logger = logger;
    }



    /// <inheritdoc />
    public async Task<RegistryManifest> GetManifest(ProtocolType protocolType, string authToken, ImageConfig imageConfig, CancellationToken cancellationToken = default)
    {
        // Cancellation is checked only here on entry; later steps rely on the token passed into
        // each HTTP call.
        cancellationToken.ThrowIfCancellationRequested();

        // Throws InvalidOperationException before any network call when the protocol lacks its
        // required ImageConfig fields.
        var serviceProviderProperties = ComposeServiceProviderProperties(protocolType, imageConfig);
        var image = imageConfig.Image;

        // An empty or whitespace tag is resolved and written into imageConfig.Image, so the
        // caller's object carries the chosen tag afterwards and later calls with the same
        // ImageConfig reuse it.
        if (string.IsNullOrWhiteSpace(image.Tag))
        {
            await SetImageTag(protocolType, authToken, image, serviceProviderProperties, cancellationToken);
        }

        string manifestResponse;
        string mediaType;

        try
        {
            (manifestResponse, mediaType) =
                await FetchManifest(protocolType, authToken, image, serviceProviderProperties, ContainerCertificates, cancellationToken);

            // A manifest list points at per-platform manifests. The manifest is fetched again by
            // the digest it yields, while the caller's image keeps its tag.
            if (_imageHelper.IsManifestList(mediaType))
            {
                var digest = _imageHelper.ExtractDigestFromManifestList(manifestResponse);
                // The digest goes into Tag because FetchManifestByDigest builds the URL exactly as
                // FetchManifest does, from Tag; Hash stays unset.
                var digestImage = new Image { Name = image.Name, Tag = digest };

                (manifestResponse, mediaType) =
                    await FetchManifestByDigest(protocolType, authToken, digestImage, serviceProviderProperties, ContainerCertificates, cancellationToken);
            }
        }
        catch (HttpClientHelperException ex) when (ex.StatusCode == HttpStatusCode.NotFound)
        {
            // Only a 404 is turned into DiscoveryException; other HttpClientHelperException status
            // codes propagate unchanged. A 404 from the by-digest fetch also lands here, and the
            // message still shows the caller's tag, not the digest.
            var message = BuildImageNotFoundMessage(image, serviceProviderProperties);
            _logger.LogWarning("{Message}", message);
            throw new DiscoveryException(message);
        }

        // Runs after the manifest-list step, so it checks the media type of the manifest that is
        // finally deserialized.
        _imageHelper.ValidateManifestMediaType(mediaType);

        return _imageHelper.DeserializeManifest(manifestResponse);
    }

    /// <summary>
    /// JFrog is the only provider whose message names a location. For example, image "app", tag
    /// "1.0" and workspace "docker-local" give "Image 'app:1.0' not found in repository
    /// 'docker-local'."; every other provider gets the generic registry wording.
    /// </summary>
    private static string BuildImageNotFoundMessage(Image image, BaseServiceProviderProperties serviceProviderProperties)
    {
        if (serviceProviderProperties is JFrogServiceProviderProperties jfrogProps)
        {
            return $"Image '{image.Name}:{image.Tag}' not found in repository '{jfrogProps.Workspace}'.";
        }
        return $"Image '{image.Name}:{image.Tag}' not found in the registry.";
    }

    private async Task SetImageTag(ProtocolType protocolType, string authToken, Image image,
        BaseServiceProviderProperties serviceProviderProperties, CancellationToken cancellationToken)
    {
        // No pagination is passed, so the full tag list is searched. The list is for
        // serviceProviderProperties.ImageName, which comes from the same imageConfig.Image.Name.
        var tags = await ListTags(protocolType, authToken, serviceProviderProperties, cancellationToken: cancellationToken);
        // "latest" in any letter case wins; otherwise the last tag in the order the registry
        // returned. For example, ["1.0","LATEST","2.0"] gives "LATEST", and ["1.0","2.0"] gives
        // "2.0". A null or empty list yields null and the exception below.
        var tag = tags.Tags?.FirstOrDefault(
                        tag => tag.Equals("latest", StringComparison.InvariantCultureIgnoreCase)) ?? tags.Tags?.LastOrDefault();

        if (tag == null)
        {
            throw new ImageHandlerException("No tags found for image " + image.Name);
        }

        // Mutates the passed image in place; there is no return value.
        image.Tag = tag;
    }

    /// <summary>
    /// Get the image manifest - this gets us the image's layers.
    /// </summary>
    /// <param name="protocolType"> The registry protocol type supported by the SP such as Harbor, Quay, etc.</param>
    /// <param name="authToken">The auth token that is used to download the image.</param>
    /// <param name="image">the image that we want to download.</param>
    /// <param name="serviceProviderProperties">The service provider properties that hold all information relevant to every SP.</param>
    /// <param name="cancellationToken">The cancellation token that will let us gracefully cancel the task.</param>
    /// <returns>A JSON with the image manifest - which contains all image layers to be downloaded.</returns>
    private async Task<(string Response, string MediaType)> FetchManifest(ProtocolType protocolType, string authToken, Image image,
                                                                    BaseServiceProviderProperties serviceProviderProperties, ContainerCertificateStatus containerCertificateStatus = default,
                                                                    CancellationToken cancellationToken = default)
    {
        var manifestUrl = BuildServiceProviderUrl(protocolType, RegistryEndpointType.Manifest, image, serviceProviderProperties);
        // The authentication type is passed as its enum name so the helper can choose the header
        // scheme.
        var headers = _imageHelper.GetAuthHeadersList(serviceProviderProperties.AuthenticationType.ToString(), authToken);
        _logger.LogInformation("Fetching manifest for image {ImageName} with URL: {Url}", image.Name, manifestUrl);

        // ResponseContentRead buffers the whole body before returning. The tuple gives the body
        // and the response media type, which GetManifest uses to detect a manifest list.
        return await _httpClientHelper.GetStringResponse(manifestUrl, headers, HttpCompletionOption.ResponseContentRead, containerCertificateStatus, cancellationToken);
    }

    /// <summary>
    /// The URL is built the same way as in FetchManifest. It differs only because image.Tag
    /// holds the digest.
    /// </summary>
    private async Task<(string Response, string MediaType)> FetchManifestByDigest(ProtocolType protocolType, string authToken, Image image,
                                                                           BaseServiceProviderProperties serviceProviderProperties, ContainerCertificateStatus containerCertificateStatus = default,
                                                                           CancellationToken cancellationToken = default)
    {
        var manifestUrl = BuildServiceProviderUrl(protocolType, RegistryEndpointType.Manifest, image, serviceProviderProperties);
        var headers = _imageHelper.GetAuthHeadersList(serviceProviderProperties.AuthenticationType.ToString(), authToken);

        // Unlike FetchManifest, this does not log the URL.
        return await _httpClientHelper.GetStringResponse(manifestUrl, headers, HttpCompletionOption.ResponseContentRead, containerCertificateStatus, cancellationToken);
    }

    /// <inheritdoc/>
    public async Task<IEnumerable<Layer>> GetLayersForImage(ProtocolType protocolType, RegistryManifest manifest, ImageConfig imageConfig, CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        // Rebuilt from imageConfig rather than shared with GetManifest, so the same ImageConfig
        // must be passed to both for the URLs to match.
        var serviceProviderProperties = ComposeServiceProviderProperties(protocolType, imageConfig);

        return await ParseLayersFromManifest(manifest, imageConfig.Image, serviceProviderProperties, cancellationToken);
    }

    /// <summary>
    /// Builds the image's layers, with the download URL of each layer blob, from the manifest.
    /// </summary>
    /// <param name="manifest">The manifest contains an image's layer information.</param>
    /// <param name="image">The image that we want to download.</param>
    /// <param name="serviceProviderProperties">The service provider properties that hold all information relevant to every SP.</param>
    /// <param name="cancellationToken">The cancellation token that will let us gracefully cancel the task.</param>
    /// <returns>a Task with each layer of the image being a Layer.</returns>
    private async Task<IEnumerable<Layer>> ParseLayersFromManifest(RegistryManifest manifest, Image image,
                                                         BaseServiceProviderProperties serviceProviderProperties, CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();

        // Any non-null Errors collection counts as failure, even an empty one; then the message
        // ends with no detail because FirstOrDefault yields null.
        if (manifest.Errors != null)
        {
            // The failure event carries no folder details and no subfolders.
            var discoveryRequestFinishedInformation = new DiscoveryRequestFinishedInformation(DiscoveryRequestFinishedState.Failure)
            {
                CurrentFolderDetails = string.Empty,
                SubFolders = Array.Empty<string>(),
            };

            // The event is published before logging and throwing, with empty scan ids and the
            // tenant from the tenant provider. If publishing throws, that exception surfaces
            // instead of the DiscoveryException.
            await _eventBusService.PublishDiscoveryRequestFinished(new DiscoveryRequestFinishedEvent
            {
                TenantId = _eventBusTenantProvider.TenantId,
                ScanId = string.Empty,
                ScanExecutionId = string.Empty,
                DiscoveryRequestFinishedInformation = JsonSerializerHelper.RedoObject(discoveryRequestFinishedInformation)
            }, cancellationToken);

            _logger.LogError("Failed to read manifest: {Error}", manifest.Errors?.FirstOrDefault()?.Message);
            throw new DiscoveryException("Failed to read manifest: " + manifest.Errors?.FirstOrDefault()?.Message);
        }

        // A null Layers list throws, while an empty list gives an empty result.
        var layersDto = manifest.Layers?.ToList() ?? throw new ImageHandlerException("Unable to find any layers. Is this a manifest v1 image?");
        // Select is lazy. Each layer's URL is built and logged, and an unknown provider type
        // throws, only when the result is enumerated, and again on each further enumeration. A tag
        // from the manifest takes precedence over the image's own tag.
        return layersDto.Select(layerDto => new Layer()
        {
            RepositoryId = image.Name.EncodeToBase64(),
            Url = new Func<string>(() =>
            {
                // The layer digest goes into Hash and the image tag is kept, so the Blob endpoint
                // can address the layer.
                var blobImage = new Image
                {
                    Name = image.Name,
                    Hash = layerDto.Digest,
                    Tag = image.Tag
                };

                // The protocol is taken from the properties type, not from the caller's
                // protocolType. A type with no case here throws when the sequence is enumerated.
                var protocol = serviceProviderProperties switch
                {
                    AzureServiceProviderProperties => ProtocolType.Azure,
                    JFrogServiceProviderProperties => ProtocolType.JFrog,
                    QuayServiceProviderProperties => ProtocolType.Quay,
                    AmazonEcrServiceProviderProperties => ProtocolType.Amazon,
                    DockerHubServiceProviderProperties => ProtocolType.DockerHub,
                    HarborServiceProviderProperties => ProtocolType.Harbor,
                    _ => throw new ImageHandlerException($"Service provider properties type '{serviceProviderProperties.GetType().Name}' is not implemented or recognized in ImageHandler.")
                };
                // Same builder as for manifests, but with the Blob endpoint type.
                var url = BuildServiceProviderUrl(protocol, RegistryEndpointType.Blob, blobImage, serviceProviderProperties);
                _logger.LogInformation("Fetching blob for layer {LayerDigest} from URL: {Url}", layerDto.Digest, url);
                return url;
            })(),
            Tag = manifest.Tag ?? image.Tag,
            Digest = layerDto.Digest,
            MediaType = layerDto.MediaType,
            Size = layerDto.Size
        });
    }

    /// <inheritdoc/>
    public Config BuildConfigInfo(ImageConfig imageConfig, ProtocolType protocolType, RegistryManifest manifest, CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        // This method makes no network call; it only composes the config blob URL and returns it
        // with the manifest's config digest and size.
        var serviceProviderProperties = ComposeServiceProviderProperties(protocolType, imageConfig);
        string imageName = imageConfig.Image.Name;
        // Tag is empty, and the config digest goes into Hash. A manifest without Config gives a
        // null Hash and Digest and a Size of 0.
        var configImage = new Image { Name = imageName, Hash = manifest.Config?.Digest, Tag = string.Empty };
        var url = BuildServiceProviderUrl(protocolType, RegistryEndpointType.Blob, configImage, serviceProviderProperties);
        _logger.LogInformation("Fetching config for image {ImageName} from URL: {Url}", imageName, url);
        return new Config()
        {
            Url = url,
            Digest = manifest.Config?.Digest,
            Size = manifest.Config?.Size ?? 0
        };
    }

    /// <inheritdoc/>
    public async Task<ListTagsRegistryResponse> ListTags(ProtocolType protocolType, ImageCredentials imageCredentials, 
                                             ImageConfig imageConfig, Pagination? pagination = null, CancellationToken cancellationToken = default)
    {
        // Resolves the provider properties from imageConfig, then defers to the overload below
        // with the credentials' token.
        var serviceProviderProperties = ComposeServiceProviderProperties(protocolType, imageConfig);
        return await ListTags(protocolType, imageCredentials.AuthToken, serviceProviderProperties, pagination, cancellationToken);
    }

    /// <inheritdoc/>
    public async Task<ListTagsRegistryResponse> ListTags(ProtocolType protocolType, string authToken,
                                             BaseServiceProviderProperties serviceProviderProperties, Pagination? pagination = null, CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();

        // The URL gets no pagination, so the registry returns its full list and paging happens in
        // memory below.
        var url = BuildServiceProviderUrl(protocolType, RegistryEndpointType.Tag, new Image { Name = serviceProviderProperties.ImageName, Tag = string.Empty }, serviceProviderProperties);
        _logger.LogInformation("Fetching tags for image {ImageName} from URL: {Url}", serviceProviderProperties.ImageName, url);

        // A missing token is only logged; the request is still sent, for registries that allow
        // anonymous reads.
        if (string.IsNullOrWhiteSpace(authToken))
        {
            _logger.LogWarning("Authentication token is missing or empty when fetching tags for image {ImageName}", serviceProviderProperties.ImageName);
        }

        try
        {
            // The fourth argument is null here; the result is read directly into
            // ListTagsRegistryResponse.
            var response = await _httpClientHelper.ReadAsType<ListTagsRegistryResponse>(url, authToken,
                serviceProviderProperties.AuthenticationType, null, ContainerCertificates, cancellationToken);

            var paginatedTags = Enumerable.Empty<string>();

            // Counts every tag before paging so callers can work out page counts. For example, 45
            // tags with PageSize 20 give a total of 45, and Page 3 returns the last 5.
            uint totalTags = (uint)(response.Tags?.Count() ?? 0);

            if (pagination != null)
            {
                // Page is 1-based. For example, Page 3 with PageSize 20 gives skip 40 and take 20.
                // If Page is null, skip becomes 0. A missing PageSize defaults take to 10.
                var take = pagination.PageSize ?? 10;
                // A Page of 0 gives a negative skip, which Enumerable.Skip treats as 0, so it
                // returns the same tags as Page 1.
                var skip = (pagination.Page - 1) * take;
                paginatedTags = (response.Tags ?? Array.Empty<string>()).Skip(skip ?? 0).Take(take);
            }

            var name = response.Name ?? "";
            // Without pagination, all tags are returned, with an empty sequence in place of null.
            var tags = pagination != null ? paginatedTags : (response.Tags ?? Array.Empty<string>());

            // Registry errors and header links are passed through to the caller rather than
            // thrown.
            return new ListTagsRegistryResponse(name, tags, response.HeaderLinks, totalTags, response.Errors);
        }
        catch (Exception ex)
        {
            // Catches every exception, including cancellation, and rethrows it as
            // ImageHandlerException with the original message in the text.
            _logger.LogError(ex, "Failed to fetch tags for image {ImageName}. Exception: {ExceptionMessage}",
                serviceProviderProperties.ImageName, ex.Message);
            throw new ImageHandlerException("Failed to fetch tags for image '" + serviceProviderProperties.ImageName + "'. Error details: " + ex.Message);
        }
    }

    /// <summary>
    /// Maps each properties type to the fields its endpoint needs. Both Amazon branches call
    /// BuildUrl without pagination, while the others forward it. An unmatched type throws
    /// InvalidOperationException.
    /// </summary>
    private string BuildServiceProviderUrl(ProtocolType protocolType, RegistryEndpointType endpointType, Image image, BaseServiceProviderProperties serviceProviderProperties, Pagination? pagination = null)
    {
        return serviceProviderProperties switch
        {
            AzureServiceProviderProperties azureSpp => _registryApiEndpointBuilder.BuildUrl(protocolType, endpointType, new ImageDetails
            {
                Image = image,
                RegistryEndpoint = azureSpp.RegistryEndpoint
            }, pagination),
            JFrogServiceProviderProperties jfrogSpp => _registryApiEndpointBuilder.BuildUrl(protocolType, endpointType, new ImageDetails
            {
                Image = image,
                Domain = jfrogSpp.Domain,
                Workspace = jfrogSpp.Workspace
            }, pagination),
            QuayServiceProviderProperties quaySpp => _registryApiEndpointBuilder.BuildUrl(protocolType, endpointType, new ImageDetails
            {
                Image = image,
                Domain = quaySpp.Domain
            }, pagination),
            AmazonPublicEcrServiceProviderProperties amazonProperties => _registryApiEndpointBuilder.BuildUrl(protocolType, endpointType,
                new ImageDetails
                {
                    Image = image,
                    RegistryId = amazonProperties.RegistryId,
                    Region = amazonProperties.Region,
                    IsPrivate = amazonProperties.IsPrivate
                }),
            AmazonPrivateEcrServiceProviderProperties amazonProperties => _registryApiEndpointBuilder.BuildUrl(protocolType, endpointType,
                new ImageDetails
                {
                    Image = image,
                    RegistryId = amazonProperties.RegistryId,
                    Region = amazonProperties.Region,
                    IsPrivate = amazonProperties.IsPrivate
                }),
            DockerHubServiceProviderProperties => _registryApiEndpointBuilder.BuildUrl(protocolType, endpointType, new ImageDetails
            {
                Image = image
            }, pagination),
            HarborServiceProviderProperties harborSpp => _registryApiEndpointBuilder.BuildUrl(protocolType, endpointType, new ImageDetails
            {
                Image = image,
                Domain = harborSpp.Domain
            }, pagination),
            _ => throw new InvalidOperationException($"Unable to generate an image download link: the service provider type '{serviceProviderProperties.GetType().Name}' is not supported by ImageHandler. ")
        };
    }

    /// <summary>
    /// Required ImageConfig fields depend on the protocol: JFrog needs Workspace and Domain, Azure
    /// needs RegistryEndpoint, Quay and Harbor need Domain, Amazon needs its ECR properties, and
    /// DockerHub needs nothing. A missing required field falls through to the same "Unsupported
    /// protocol type" error as an unknown protocol. For Amazon, IsPrivate chooses the private or
    /// public properties class.
    /// </summary>
    private static BaseServiceProviderProperties ComposeServiceProviderProperties(ProtocolType protocolType, ImageConfig imageConfig)
    {
        var imageName = imageConfig.Image.Name;
        var workspace = imageConfig.Workspace;
        var registryEndpoint = imageConfig.RegistryEndpoint;
        var domain = imageConfig.Domain;
        var ecrProps = imageConfig.AmazonEcrServiceProviderProperties;

        return protocolType switch
        {
            ProtocolType.JFrog when workspace is not null && domain is not null => new JFrogServiceProviderProperties
            {
                Workspace = workspace,
                Domain = domain,
                ImageName = imageName
            },
            ProtocolType.Azure when registryEndpoint is not null => new AzureServiceProviderProperties
            {
                RegistryEndpoint = registryEndpoint,
                ImageName = imageName
            },
            ProtocolType.Quay when domain is not null => new QuayServiceProviderProperties
            {
                Domain = domain,
                ImageName = imageName
            },
            ProtocolType.Amazon when ecrProps is not null => ecrProps.IsPrivate ? new AmazonPrivateEcrServiceProviderProperties
            {
                ImageName = imageName,
                Region = ecrProps.Region,
                RegistryId = ecrProps.RegistryId,
                IsPrivate = ecrProps.IsPrivate
            } : new AmazonPublicEcrServiceProviderProperties
            {
                ImageName = imageName,
                Region = ecrProps.Region,
                RegistryId = ecrProps.RegistryId,
                IsPrivate = ecrProps.IsPrivate
            },
            ProtocolType.DockerHub => new DockerHubServiceProviderProperties { ImageName = imageName },
            ProtocolType.Harbor when domain is not null => new HarborServiceProviderProperties
            {
                Domain = domain,
                ImageName = imageName
            },
            _ => throw new InvalidOperationException("Unsupported protocol type")
        };
    }

}
