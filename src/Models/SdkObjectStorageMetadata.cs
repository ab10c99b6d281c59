using Mddso.Common.Models;
using System.Diagnostics.CodeAnalysis;

namespace Jalridex.Mddso.Containers.Models;

/// <summary>
/// Represents the metadata for an object which we're going to store in some sdk storage.
/// </summary>
[Serializable]
public sealed record SdkObjectStorageMetadata
{
    /// <summary>
    /// The path where the object will be stored which we take in as input.
    /// </summary>
    public required string Path { get; init; }
    /// <summary>
    /// The protocol type based on the generic registry interface.
    /// </summary>
    public required ProtocolType StorageProtocolType { get; init; }
}
