/*
 * Workspace model built from JFrogWorkspaceDto. Id holds the Base64 form of the key, and Name
 * holds the key itself.
 */
namespace Jalridex.Mddso.Containers.Models.JFrog;

[Serializable]
public class JFrogWorkspace
{
    public required string Id { get; init; }
    public required string Name { get; init; }
    public required string Type { get; init; }
    public required string Url { get; init; }
    public required string PackageType { get; init; }
}
