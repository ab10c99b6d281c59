// Replacement of the maker's common library (Mddso.Common.Container.Registry.Models), written from this project's callers.
// The properties read the Docker Registry HTTP API v2 JSON (camelCase names, matched without regard to case).
namespace Mddso.Common.Container.Registry.Models;

public record LayerDto
{
    public string? Digest { get; init; }
    public string? MediaType { get; init; }
    public long Size { get; init; }
}

public record RegistryError
{
    public string? Message { get; init; }
}

/// <summary>An image manifest: its layers, its config blob, and any errors the registry sent instead.</summary>
public record RegistryManifest
{
    public IEnumerable<LayerDto>? Layers { get; init; }
    public LayerDto? Config { get; init; }
    public IEnumerable<RegistryError>? Errors { get; init; }
    public string? Tag { get; init; }
}

/// <summary>A registry's tags/list answer.</summary>
public record ListTagsRegistryResponse(
    string? Name,
    IEnumerable<string>? Tags,
    IEnumerable<string>? HeaderLinks,
    uint TotalTags,
    IEnumerable<RegistryError>? Errors);
