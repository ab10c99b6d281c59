using Mddso.Common.Models.Pagination;
using Jalridex.Mddso.Containers.Models.Amazon;

namespace Jalridex.Mddso.Containers.Helpers.Amazon;

/// <summary>
/// Requested item counts are ushort, limited to 0–65535. GetAllRepositories accepts a null
/// maxResults, while IsLastPage requires one. There are two last-page checks. IsLastPage pages by
/// maxResults and cursor. IsLastSearchPage pages by cursor and search and takes no page size.
/// Private and public repositories are handled separately through the repository type on each call.
/// </summary>
public interface IAmazonEcrPaginationHelper
{
    /// <summary>
    /// No method here takes credentials; they are carried by this mutable property, so a shared
    /// instance uses whichever credentials were set last.
    /// </summary>
    public AmazonEcrAccessKeyCredentialsTypeCredentialsMessage Credentials { get; set; }

    /// <summary>
    /// Gets a page of validated repositories based on the prioritized repositories and the number of requested items.
    /// </summary>
    /// <param name="prioritizedRepositories">The prioritized repositories.</param>
    /// <param name="connectionName">The connection name.</param>
    /// <param name="requestedItems">The number of requested items.</param>
    /// <param name="filter">A filter to search repositories by the 'contains'. By default will be null.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The validation result of the scanned repositories.</returns>
    Task<ValidationResult<AmazonEcrRepository>> GetValidatedScannedRepositories(
        List<PrioritizedRepositories> prioritizedRepositories,
        string connectionName,
        ushort requestedItems,
        string filter,
        CancellationToken cancellationToken);

    /// <summary>
    /// Checks if the current page is the last page for organization or user repositories.
    /// </summary>
    /// <param name="repositoryType">The type of repository (public or private).</param>
    /// <param name="connectionName">The connection name.</param>
    /// <param name="maxResults">The number of answers per page.</param>
    /// <param name="cursor">The cursor token.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>True if it's the last page, otherwise false.</returns>
    Task<bool> IsLastPage(
        AmazonEcrRepositoryType repositoryType,
        string connectionName,
        int maxResults,
        string cursor = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets a repository by its name.
    /// </summary>
    /// <param name="repoName">Name of the repository to get.</param>
    /// <param name="connectionName">The connection name.</param>
    /// <param name="repositoryType">The type of repository (public or private).</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The repository, if found.</returns>
    Task<AmazonEcrRepository> GetRepositoryByRepoName(
        string repoName,
        string connectionName,
        AmazonEcrRepositoryType repositoryType,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets a validated page of repositories based on the number of requested items and the namespaces.
    /// </summary>
    /// <param name="repositoryType">The type of repository (public or private).</param>
    /// <param name="paginationProps">The required properties to make pagination.</param>
    /// <param name="search">The search used to filter repositories.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The validated repositories page.</returns>
    Task<AmazonEcrValidatedRepositoryPage> GetValidatedRepositoryPage(
        AmazonEcrRepositoryType repositoryType,
        PaginationProps paginationProps,
        string search = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets all repositories from the specified namespaces.
    /// </summary>
    /// <param name="repositoryType">The type of repository (public or private).</param>
    /// <param name="connectionName">The connection name.</param>
    /// <param name="maxResults">The number of answers per page.</param>
    /// <param name="search">The search used to filter repositories.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>A list of Amazon ECR repositories.</returns>
    Task<List<AmazonEcrRepository>> GetAllRepositories(
        AmazonEcrRepositoryType repositoryType,
        string connectionName,
        int? maxResults = null,
        string search = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Checks if the current page is the last search page for organization or user repositories.
    /// </summary>
    /// <param name="repositoryType">The type of repository (public or private).</param>
    /// <param name="connectionName">The connection name.</param>
    /// <param name="cursor">The cursor token.</param>
    /// <param name="search">The search used to filter repositories.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>True if it's the last page, otherwise false.</returns>
    Task<bool> IsLastSearchPage(
        AmazonEcrRepositoryType repositoryType,
        string connectionName,
        string cursor = null,
        string search = null,
        CancellationToken cancellationToken = default);
}
