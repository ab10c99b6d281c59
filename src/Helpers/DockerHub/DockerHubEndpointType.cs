/*
 * Names the Docker Hub API endpoints, from authentication through repository, tag and organization
 * listing.
 */
namespace Jalridex.Mddso.Containers.Helpers.DockerHub;

public enum DockerHubEndpointType
{
    AccessTokenAuth,
    Login,
    OrganizationRepositories,
    RepositoryTags,
    UserRepositories,
    UserOrganizations,
    RepositoryByNameAndNamespace,
}
