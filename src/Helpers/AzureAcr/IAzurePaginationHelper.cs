using Mddso.Common.Models.Pagination;
using Jalridex.Mddso.Containers.Models.AzureAcr;

namespace Jalridex.Mddso.Containers.Helpers.AzureAcr;

/// <summary>
/// The basic auth string is passed on every call; no state is kept here.
/// GetValidatedScannedRepositories takes registry before basicAuth, while the other methods take
/// basicAuth first. Both are strings, so a swap compiles silently. The cursor is optional in
/// GetRepositoriesPage but required in IsLastPage. Requested counts are ushort, limited to 0–65535.
/// GetAllRepositories spans several registries; the paging methods work on one registry.
/// </summary>
public interface IAzurePaginationHelper
{
    /// <summary>
    /// Gets a page of repositories from Registries based on the number of requested items, registry and search.
    /// </summary>
    /// <param name="basicAuth">The basic authentication codification.</param>
    /// <param name="registry">The registry host name.</param>
    /// <param name="numberOfRequestedItems">The number of desired answers.</param>
    /// <param name="cursor">The cursor token.</param>
    /// <param name="search">The search used to filter repositories</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The repositories page.</returns>
    Task<AzurePage> GetRepositoriesPage(
        string basicAuth,
        string registry,
        ushort numberOfRequestedItems,
        string connectionName,
        string cursor = null,
        string search = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Checks if the current page is the last one.
    /// </summary>
    /// <param name="basicAuth">The basic authentication codification.</param>
    /// <param name="registry">The registry host name.</param>
    /// <param name="cursor">The cursor token.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>True if it's the last page, otherwise false.</returns>
    Task<bool> IsLastPage(string basicAuth, string registry, string cursor, CancellationToken cancellationToken);

    /// <summary>
    /// Gets all repositories from the specified registries.
    /// </summary>
    /// <param name="basicAuth">The basic authentication codification.</param>
    /// <param name="registries">The configured registries hostname.</param>
    /// <param name="search">The search used to filter repositories.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>A list of Azure repositories.</returns>
    Task<List<AzureRepository>> GetAllRepositories(
        string basicAuth,
        IEnumerable<string> registries,
        string connectionName,
        string search = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets a validated page of repositories based on the number of requested items and the namespaces.
    /// </summary>
    /// <param name="prioritizedRepositories">The prioritized repositories.</param>
    /// <param name="requestedNumberOfItems">The number of requested items.</param>
    /// <param name="registry">The configured registry hostname.</param>
    /// <param name="basicAuth">The basic authentication codification.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The validated repository result.</returns>
    Task<ValidationResult<AzureRepository>> GetValidatedScannedRepositories(
        List<PrioritizedRepositories> prioritizedRepositories,
        ushort requestedNumberOfItems,
        string registry,
        string basicAuth,
        string connectionName,
        CancellationToken cancellationToken);
}
