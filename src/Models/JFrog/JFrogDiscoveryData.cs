/*
 * Builds the JFrog discovery data for a scan from its composite row. The stored repository ID is
 * reduced to its native part, which is read as a JSON JFrogRepositoryId holding workspace and
 * image name. The repository reference is then split into image name and tag. A missing ID,
 * reference, image name or workspace, or JSON that fails to deserialize, raises
 * DiscoveryException.
 */
using System.Text.Json;
using Mddso.Common.Data.Projections;
using Mddso.Common.Events.Discovery;
using Mddso.Common.Extensions;
using Mddso.Common.Helpers;
using Mddso.Common.Models;
using Jalridex.Mddso.Containers.Exceptions;

namespace Jalridex.Mddso.Containers.Models.JFrog;

[Serializable]
public sealed class JFrogDiscoveryData : StorageSpecificDiscoveryData
{
    public required string RepositoryId { get; init; }
    public required string Tag { get; init; }
    public required string ImageName { get; init; }
    public required string Workspace { get; init; }

    public static JFrogDiscoveryData FromRequestDiscoveryStartEvent(
        ScanCompositeProjectionSql scanComposite,
        DiscoveryInformation discoveryInformation
    )
    {
        var repoId =
            scanComposite.RepositoryId
            ?? throw new DiscoveryException(
                $"Expected a repository ID to be provided in Scan extension table for scan with ID: {scanComposite.Id}"
            );
        var repositoryReference =
            scanComposite.RepositoryReference
            ?? throw new DiscoveryException(
                $"Expected a repository reference (tag) to be provided in Scan extension table for scan with ID: {scanComposite.Id}"
            );

        // The native part is expected to be the JSON form that JFrogRepositoryId.ToString writes.
        var rawId = MetadataHelper.GetRepoNativeId(repoId);
        var jfrogRepositoryId =
            JsonSerializer.Deserialize<JFrogRepositoryId>(rawId)
            ?? throw new DiscoveryException("Failed to deserialize repository info from id");

        var repositoryImageName =
            jfrogRepositoryId.ImageName ?? throw new DiscoveryException("Image name has to be encoded in the repositoryID !");
        var workspace = jfrogRepositoryId.Workspace ?? throw new DiscoveryException("Workspace has to be encoded in the repositoryID !");

        // Split the reference into image name and tag, falling back to the encoded image name when no name is present
        var referenceParts = SplitImageReference(repositoryReference, repositoryImageName);

        return new JFrogDiscoveryData
        {
            RepositoryId = repoId,
            Workspace = workspace,
            ImageName = referenceParts.Name,
            Tag = referenceParts.Tag,
        };
    }

    private static ImageReference SplitImageReference(string repositoryReference, string fallbackImageName)
    {
        // Splitting happens at the last colon. For "api/app:1.2" the index is 7, which gives name
        // "api/app" and tag "1.2".
        var separatorIndex = repositoryReference.LastIndexOf(':');
        // A colon at index 0 (":x") or as the last character ("app:") does not count as a split.
        // Neither does the -1 that a reference without a colon gives.
        var hasNameAndTag = separatorIndex > 0 && separatorIndex < repositoryReference.Length - 1;
        if (!hasNameAndTag)
        {
            // With no usable separator, the whole reference becomes the tag. For "latest", the
            // name comes from the decoded repository ID and the tag is "latest".
            return new ImageReference(fallbackImageName, repositoryReference);
        }

        var name = repositoryReference.Substring(0, separatorIndex);
        var tag = repositoryReference.Substring(separatorIndex + 1);
        return new ImageReference(name, tag);
    }

    /// <summary>
    /// Holds the name and tag pair that SplitImageReference returns.
    /// </summary>
    private readonly record struct ImageReference(string Name, string Tag);
}
