/*
 * A JFrog repository listed for a connection. Id holds the encoded repository ID, and Workspace
 * may be null.
 */
namespace Jalridex.Mddso.Containers.Models.JFrog;

[Serializable]
public sealed class JFrogRepository
{
    /// <summary>
    ///     Encoded repository ID.
    /// </summary>
    public required string Id { get; init; }

    public required string Name { get; init; }

    public required bool Private { get; init; }
    public string? Workspace { get; init; }
}
