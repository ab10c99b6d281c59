/*
 * Transfer copy of JFrogRepository with the same four fields. ToDto copies each field one to one,
 * so a field added to either class also needs this mapper changed.
 */
namespace Jalridex.Mddso.Containers.Models.JFrog;

[Serializable]
public class JFrogRepositoryDto
{
    /// <summary>
    ///     Encoded repository ID.
    /// </summary>
    public required string Id { get; init; }

    public required string Name { get; init; }

    public required bool Private { get; init; }
    public string? Workspace { get; init; }
}

public static class JFrogRepositoryDtoMapper
{
    /// <summary>
    /// The encoded Id passes through unchanged, with no decoding.
    /// </summary>
    public static JFrogRepositoryDto ToDto(this JFrogRepository repository)
    {
        return new JFrogRepositoryDto
        {
            Id = repository.Id,
            Name = repository.Name,
            Private = repository.Private,
            Workspace = repository.Workspace,
        };
    }
}
