/*
 * Chooses between basic and token authentication for Azure registries.
 */
namespace Jalridex.Mddso.Containers.Helpers;

public enum AzureAuthType
{
    BasicAuth,
    TokenAuth,
}
