using Mddso.Common.Models.Pagination;
using Jalridex.Mddso.Containers.Models.JFrog;

namespace Jalridex.Mddso.Containers.Helpers.JFrog;

/// <summary>
/// Provides methods for handling pagination of JFrog repositories.
/// </summary>
public interface IJFrogPaginationHelper
{
    /// <summary>
    /// Gets a JFrogPage of repositories based on the number of requested items and the filter string.
    /// </summary>
    /// <param name="jFrogCredentials">JFrog credentials.</param>
    /// <param name="workspace">JFrog workspace.</param>
    /// <param name="numberOfRequestedItems">The number of desired results.</param>
    /// <param name="cursor">The cursor token.</param>
    /// <param name="search">A filter to search repositories by the 'contains'. By default will be null.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>A JFrogPage of repositories.</returns>
    Task<JFrogPage> GetRepositoriesPage(
        JFrogAccessTokenTypeCredentialsMessage jFrogCredentials,
        string workspace,
        ushort numberOfRequestedItems,
        string connectionName,
        string cursor = null,
        string search = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Checks if the current page is the last page.
    /// </summary>
    /// <param name="jFrogCredentials">JFrog credentials.</param>
    /// <param name="workspace">JFrog workspace.</param>
    /// <param name="cursor">The cursor token.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>True if it's the last page, otherwise false.</returns>
    Task<bool> IsLastPage(
        JFrogAccessTokenTypeCredentialsMessage jFrogCredentials,
        string workspace,
        string cursor,
        CancellationToken cancellationToken);

    /// <summary>
    /// Gets all repositories from the configured workspaces.
    /// </summary>
    /// <param name="jFrogCredentials">JFrog credentials.</param>
    /// <param name="workspaces">JFrog workspaces.</param>
    /// <param name="search">A filter to search repositories by the 'contains'. By default will be null.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>A list of JFrogRepository containing the repositories.</returns>
    Task<List<JFrogRepository>> GetAllRepositories(
        JFrogAccessTokenTypeCredentialsMessage jFrogCredentials,
        IEnumerable<string> workspaces,
        string connectionName,
        string search = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets a validated page of repositories based on the number of requested items and the namespaces.
    /// </summary>
    /// <param name="jFrogCredentials">JFrog credentials.</param>
    /// <param name="prioritizedRepositories">The prioritized repositories.</param>
    /// <param name="requestedNumberOfItems">The number of requested items.</param>
    /// <param name="workspace">JFrog workspace.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>A ValidationResult containing a list of validated JFrogRepository objects.</returns>
    Task<ValidationResult<JFrogRepository>> GetValidatedScannedRepositories(
        JFrogAccessTokenTypeCredentialsMessage jFrogCredentials,
        List<PrioritizedRepositories> prioritizedRepositories,
        ushort requestedNumberOfItems,
        string workspace,
        string connectionName,
        CancellationToken cancellationToken);
}
