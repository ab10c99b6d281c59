/*
 * JSON shape of a JFrog entry with key, type, url and packageType, together with its mapping to
 * JFrogWorkspace.
 */
using System.Text.Json.Serialization;
using Mddso.Common.Extensions;

namespace Jalridex.Mddso.Containers.Models.JFrog;

[Serializable]
public class JFrogWorkspaceDto
{
    [JsonPropertyName("key")]
    public required string Key { get; init; }

    [JsonPropertyName("type")]
    public required string Type { get; init; }

    [JsonPropertyName("url")]
    public required string Url { get; init; }

    [JsonPropertyName("packageType")]
    public required string PackageType { get; init; }
}

public static class JFrogDtoExtensions
{
    /// <summary>
    /// The key is used twice: unchanged as Name, and through EncodeToBase64 as Id. Two DTOs with
    /// the same key therefore map to the same Id, while type, url and packageType are copied as
    /// they are.
    /// </summary>
    public static JFrogWorkspace ToJFrogWorkspaceInfo(this JFrogWorkspaceDto dto)
    {
        return new JFrogWorkspace
        {
            Id = dto.Key.EncodeToBase64(),
            Name = dto.Key,
            Type = dto.Type,
            Url = dto.Url,
            PackageType = dto.PackageType,
        };
    }
}
