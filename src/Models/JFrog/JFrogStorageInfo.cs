/*
 * JSON shape of a JFrog storage folder listing. Each child carries its "uri" and a "folder" flag
 * that tells subfolders apart from files.
 */
using System.Text.Json.Serialization;

namespace Jalridex.Mddso.Containers.Models.JFrog;

internal sealed record JFrogStorageInfo
{
    [JsonPropertyName("children")]
    public List<JFrogFolderChild> Children { get; init; }
}

internal sealed record JFrogFolderChild
{
    [JsonPropertyName("uri")]
    public string Uri { get; init; }

    [JsonPropertyName("folder")]
    public bool Folder { get; init; }
}
