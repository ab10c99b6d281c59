using System.Web;
using Mddso.Common.Data.Projections;
using Mddso.Common.Events.Discovery;
using Mddso.Common.Helpers;
using Mddso.Common.Models;
using Jalridex.Mddso.Containers.Exceptions;

namespace Jalridex.Mddso.Containers.Models.Quay;

/// <summary>
/// Our model for generic discovery data specific to Quay.
/// </summary>
[Serializable]
public sealed class QuayDiscoveryData : StorageSpecificDiscoveryData
{
    /// <summary>
    /// See <see cref="QuayRepository.Id"/>
    /// </summary>
    public required string RepositoryId { get; init; }
    /// <summary>
    /// The tag for the specific image.
    /// </summary>
    public required string Tag { get; init; }
    /// <summary>
    /// Specific image name i.e. repository/container.
    /// </summary>
    public required string ImageName { get; init; }

    /// <summary>
    /// Constructing a QuayDiscoveryData instance from a given scan composite.
    /// </summary>
    /// <param name="scanComposite">A valid scan composite object. This must contain a scan object.</param>
    /// <param name="discoveryInformation">A valid discovery information object.</param>
    /// <returns>An instance of QuayDiscoveryData</returns>
    /// <exception cref="DiscoveryException">The given scan composite was not valid or populated correctly.</exception>
    public static QuayDiscoveryData FromRequestDiscoveryStartEvent(ScanCompositeProjectionSql scanComposite, DiscoveryInformation discoveryInformation)
    {
        // Both fields are nullable on the projection, so a missing one stops discovery with the
        // scan ID in the message.
        var repositoryId = scanComposite.RepositoryId ?? throw new DiscoveryException($"Expected a repository ID to be provided in Scan extension table for scan with ID: {scanComposite.Id}");
        // Checked after the repository ID, so a scan missing both reports only the missing
        // repository ID.
        var tag = scanComposite.RepositoryReference ?? throw new DiscoveryException($"Expected a repository reference (tag) to be provided in Scan extension table for scan with ID: {scanComposite.Id}");
        // ImageName is taken from the repository ID through GetRepoNativeId rather than from a
        // separate scan field, so it depends on the ID having the expected compound form.
        var nativeId = MetadataHelper.GetRepoNativeId(repositoryId);
        var result = new QuayDiscoveryData
        {
            RepositoryId = repositoryId, 
            ImageName = nativeId,
            Tag = tag
        };
        return result;
    }
}
