using Mddso.Common.Models;
using Mddso.Common.Models.Pagination;

namespace Jalridex.Mddso.Containers.Helpers;

/// <summary>
/// Builds Docker Registry HTTP API v2 URLs for the manifest, blob and tag endpoints.
/// </summary>
public sealed class RegistryApiEndpointBuilder : IRegistryApiEndpointBuilder
{
    /// <inheritdoc />
    public string BuildUrl(ProtocolType protocolType, RegistryEndpointType endpointType, ImageDetails imageDetails = null, Pagination pagination = null)
    {
        var image = imageDetails.Image;
        // Artifactory addresses an image by its repository path, so the workspace leads the name.
        // Docker Hub keeps its official images, named without a namespace, under "library/".
        var name = protocolType switch
        {
            ProtocolType.JFrog => $"{imageDetails.Workspace}/{image.Name}",
            ProtocolType.DockerHub when !image.Name.Contains('/') => $"library/{image.Name}",
            _ => image.Name
        };
        var host = protocolType switch
        {
            ProtocolType.Azure => imageDetails.RegistryEndpoint.Split('/')[0],
            ProtocolType.JFrog or ProtocolType.Quay or ProtocolType.Harbor => imageDetails.Domain,
            ProtocolType.DockerHub => "registry-1.docker.io",
            ProtocolType.Amazon when imageDetails.IsPrivate => $"{imageDetails.RegistryId}.dkr.ecr.{imageDetails.Region}.amazonaws.com",
            ProtocolType.Amazon => "public.ecr.aws",
            _ => throw new ArgumentOutOfRangeException(nameof(protocolType), protocolType, null)
        };
        var path = endpointType switch
        {
            RegistryEndpointType.Manifest => $"manifests/{image.Tag}",
            RegistryEndpointType.Blob => $"blobs/{image.Hash}",
            RegistryEndpointType.Tag => "tags/list",
            _ => throw new ArgumentOutOfRangeException(nameof(endpointType), endpointType, null)
        };
        return $"https://{host}/v2/{name}/{path}";
    }
}
