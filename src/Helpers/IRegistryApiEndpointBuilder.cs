/*
 * Builds registry API URLs from the protocol and endpoint kind, with optional image details and
 * pagination.
 */
using Mddso.Common.Models;
using Mddso.Common.Models.Pagination;

namespace Jalridex.Mddso.Containers.Helpers;

public interface IRegistryApiEndpointBuilder
{
    string BuildUrl(
        ProtocolType protocolType,
        RegistryEndpointType endpointType,
        ImageDetails imageDetails = null,
        Pagination pagination = null);
}
