/*
 * Names the registry endpoints: the generic ones first, then the Azure-specific and auth ones.
 */
namespace Jalridex.Mddso.Containers.Helpers;

public enum RegistryEndpointType
{
    Manifest,
    Blob,
    Tag,
    Repository,
    AzureRepositoryAttributes,
    AzureRegistry,
    AzureAuthRegistry,
    JFrogAuthRegistry,
    QuayAuthRegistry,
    DockerHubAuthRegistry,
}
