using Mddso.Common.Models.Pagination;
using Jalridex.Mddso.Containers.Models.Harbor;

namespace Jalridex.Mddso.Containers.Helpers.Harbor;

/// <summary>
/// Both methods need the connection name. Only the validated variant takes prioritized repositories
/// and a ushort item count.
/// </summary>
public interface IHarborPaginationHelper
{
    /// <summary>
    /// Search and pagination have no defaults, so callers pass them, or null, explicitly, even
    /// though the result is a full list.
    /// </summary>
    Task<List<HarborRepository>> GetAllRepositories(
        HarborCredentialsMessage credentials,
        string connectionName,
        string search,
        Pagination pagination,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets a validated page of repositories based on the number of requested items and the namespaces.
    /// </summary>
    /// <param name="prioritizedRepositories">The prioritized repositories.</param>
    /// <param name="requestedNumberOfItems">The number of requested items.</param>
    /// <param name="credentials">The Harbor access token type credentials.</param>
    /// <param name="connectionName">The connection name.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>A ValidationResult containing a list of validated HarborRepository objects.</returns>
    Task<ValidationResult<HarborRepository>> GetValidatedScannedRepositories(
        List<PrioritizedRepositories> prioritizedRepositories,
        ushort requestedNumberOfItems,
        HarborCredentialsMessage credentials,
        string connectionName,
        CancellationToken cancellationToken);
}
