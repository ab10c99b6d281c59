using Mddso.Common.Models.Pagination;
using Jalridex.Mddso.Containers.Models.Quay;

namespace Jalridex.Mddso.Containers.Helpers.Quay;

/// <summary>
/// GetAllRepositories takes the credentials message, while the validated variant takes the domain
/// and application token as separate strings.
/// </summary>
public interface IQuayPaginationHelper
{
    Task<List<QuayRepository>> GetAllRepositories(
        QuayRobotTypeCredentialsMessage credentials,
        string connectionName,
        string search,
        Pagination pagination,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets a validated page of repositories based on the number of requested items and the namespaces.
    /// </summary>
    /// <param name="prioritizedRepositories">The prioritized repositories.</param>
    /// <param name="requestedNumberOfItems">The number of requested items.</param>
    /// <param name="domain">The configured domain.</param>
    /// <param name="applicationToken">The Quay application token.</param>
    /// <param name="connectionName">The connection name.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>A ValidationResult containing a list of validated QuayRepository objects.</returns>
    Task<ValidationResult<QuayRepository>> GetValidatedScannedRepositories(
        List<PrioritizedRepositories> prioritizedRepositories,
        ushort requestedNumberOfItems,
        string domain,
        string applicationToken,
        string connectionName,
        CancellationToken cancellationToken);
}
