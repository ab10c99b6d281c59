/*
 * Declares the JFrog-specific operations: listing workspaces, listing repositories across given
 * workspaces with search, paging and priority ordering, resolving storage resources, and getting a
 * registry auth token for one image in a workspace.
 */
using System.Text.Json.Nodes;
using Mddso.Common.Models;
using Mddso.Common.Models.Pagination;
using Jalridex.Mddso.Containers.Models.JFrog;
using Jalridex.Mddso.Containers.RpcResponses.JFrog;

namespace Jalridex.Mddso.Containers.Handlers.JFrog.Interfaces;

public interface IJFrogHandler
{
    Task<EnumerateJFrogRepositoriesResponse> EnumerateRepositories(
        ConnectionContext<JFrogAccessTokenTypeCredentialsMessage> connectionContext,
        IEnumerable<string> workspaces,
        string search,
        Pagination pagination,
        List<PrioritizedRepositories> prioritizedRepositories,
        CancellationToken cancellationToken = default);
    /// <summary>
    /// Storage credentials come in as raw JSON, not as a typed credentials message.
    /// </summary>
    Task<IEnumerable<string>> GetJFrogStorageResources(JsonNode storageCredentials,
        CancellationToken cancellationToken);
    Task<EnumerateJFrogWorkspacesResponse> EnumerateJFrogWorkspaces(JFrogAccessTokenTypeCredentialsMessage jFrogCredentials, CancellationToken cancellationToken);
    Task<string> GetJFrogRegistryAuthToken(
        string imageName,
        JFrogAccessTokenTypeCredentialsMessage credentials,
        string workspace,
        CancellationToken cancellationToken);
}
