using Mddso.Common.Data.Entities.Adapter;
using Mddso.Common.Helpers;

namespace Jalridex.Mddso.Containers.Models.Quay;

/// <summary>
/// Represents a single repository as it pertains to Quay.
/// </summary>
[Serializable]
public class QuayRepository
{
    /// <summary>
    /// A Quay repoistory does NOT have an id unless you pass is_org_settings=true i.e.
    /// GET api/v1/repository?is_org_settings=true, so we instead construct a compound key
    /// along the lines of namespace/name.
    /// </summary>
    public required string Id { get; init; }
    /// <summary>
    /// The name of the organization.
    /// </summary>
    public required string? Namespace { get; init; }
    /// <summary>
    /// The name of the repository.
    /// </summary>
    public required string Name { get; init; }
    /// <summary>
    /// Tells us whether the repository is public or private.
    /// </summary>
    public required bool Private { get; init; }
}

/// <summary>
/// A collection of repositories.
/// </summary>
[Serializable]
public class QuayRepositories
{
    /// <summary>
    /// A collection of repositories.
    /// </summary>
    public IEnumerable<QuayRepository> Repositories { get; set; }
}
