/*
 * Declares the Quay operations: searchable repository listing over a robot-credential connection,
 * and getting an auth token for one image name.
 */
using Mddso.Common.Models;
using Mddso.Common.Models.Pagination;
using Jalridex.Mddso.Containers.Models.Quay;
using Jalridex.Mddso.Containers.RpcResponses.Quay;

namespace Jalridex.Mddso.Containers.Handlers.Quay.Interfaces;

public interface IQuayHandler
{
    /// <summary>
    /// Pagination and prioritized repositories are optional and default to null.
    /// </summary>
    Task<EnumerateQuayRepositoriesResponse> EnumerateRepositories(
        ConnectionContext<QuayRobotTypeCredentialsMessage> connectionContext,
        string search,
        Pagination pagination = null,
        List<PrioritizedRepositories> prioritizedRepositories = null,
        CancellationToken cancellationToken = default);

    Task<string> GetQuayAuthToken(
        string imageName,
        QuayRobotTypeCredentialsMessage credentials,
        CancellationToken cancellationToken = default);
}
