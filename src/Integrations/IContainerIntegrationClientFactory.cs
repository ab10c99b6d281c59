/*
 * Creates an integration client for a protocol and its credentials.
 */
using Mddso.Common.Models;
using Mddso.Common.Services.Interfaces.ServiceSpecific;

namespace Jalridex.Mddso.Containers.Integrations;

internal interface IContainerIntegrationClientFactory
{
    IContainerIntegrationClient CreateClient(ProtocolType protocolType, CredentialsMessage credentials);
}
