using Mddso.Common.Container.Registry.Models;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;

namespace Jalridex.Mddso.Containers.Models;

/// <summary>
/// Represents the information about a layer in a container image.
/// </summary>
[Serializable]
public sealed record Layer : LayerDto
{
    /// <inheritdoc cref="LayerDto.Tag"/>
    public required string Tag { get; init; }
    
    /// <inheritdoc cref="LayerDto.Url"/>
    public required string Url { get; init; }
    
    /// <inheritdoc cref="LayerDto.RepositoryId"/>
    public required string RepositoryId { get; init; }
}
