/*
 * Declares three empty response classes across two namespaces, none with members.
 */
namespace Jalridex.Mddso.Containers.RpcResponses.JFrog
{
    public class EnumerateJFrogRepositoriesResponse { }

    public class EnumerateJFrogWorkspacesResponse { }
}

namespace Jalridex.Mddso.Containers.RpcResponses.Quay
{
    public class EnumerateQuayRepositoriesResponse { }
}
