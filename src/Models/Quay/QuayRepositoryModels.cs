using System.Text.Json.Serialization;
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

/// <summary>
/// Represents a single repository dto from Quay.
/// </summary>
[Serializable]
public class QuayRepositoryDto
{
    /// <summary>
    /// The name of the organization or user which is the namespace for the repository.
    /// </summary>
    [JsonPropertyName("namespace")]
    public required string Namespace { get; init; }
    
    /// <summary>
    /// The name of the repository.
    /// </summary>
    [JsonPropertyName("name")]
    public required string Name { get; init; }
    
    /// <summary>
    /// Tells us whether the repository is public or private.
    /// </summary>
    [JsonPropertyName("is_public")]
    public required bool IsPublic { get; init; }
}

/// <summary>
/// Represents a list of Quay repository dto's.
/// </summary>
[Serializable]
public class QuayRepositoriesDto
{
    /// <summary>
    /// A collection of repositories.
    /// </summary>
    [JsonPropertyName("repositories")]
    public IEnumerable<QuayRepositoryDto> Repositories { get; init; }
    
    /// <summary>
    /// Paging token.
    /// </summary>
    [JsonPropertyName("next_page")]
    public string? NextToken { get; init; }
}

/// <summary>
/// Extension methods to convert DTOs to domain entities.
/// </summary>
public static class QuayDtoExtensions
{
    /// <summary>
    /// Converts a single Quay repository DTO to our Quay repository entity.
    /// </summary>
    /// <param name="dto">The repository dto to convert.</param>
    /// <param name="connectionName">The name of the connection the repository belongs to.</param>
    /// <returns>A Quay repository.</returns>
    public static QuayRepository ToQuayRepository(this QuayRepositoryDto dto, string connectionName)
    {
        // Quay gives no repository id here, so Id is built from the connection name and
        // "namespace/name". Private is the inverse of the DTO's IsPublic flag.
        return new QuayRepository
        {
            Id = MetadataHelper.GenerateRepositoryId(connectionName, $"{dto.Namespace}/{dto.Name}"), // Compound repository id.
            Namespace = dto.Namespace,
            Name = dto.Name,
            Private = !dto.IsPublic
        };
    }

    /// <summary>
    /// Converts a list of Quay repository DTOs to our Quay repositories entity.
    /// </summary>
    /// <param name="dto">The repository dto's to convert.</param>
    /// <param name="connectionName">The name of the connection the repositories belong to.</param>
    /// <returns>A list of Quay repositories.</returns>
    public static List<QuayRepository> ToQuayRepositories(this QuayRepositoriesDto dto, string connectionName)
    {
        // A null DTO, or a response whose repositories field is missing, gives an empty list
        // instead of throwing.
        if (dto?.Repositories == null)
            return [];

        // Keeps the response order and uses one connection name for every entry; NextToken is not
        // read, so only this page is returned.
        return dto.Repositories.Select(repo => repo.ToQuayRepository(connectionName)).ToList();
    }
}
