using Mddso.Common.Data.Composites;
using Mddso.Common.Data.Entities.ExtendedEntities;

namespace Jalridex.Mddso.Containers.Models.Remediation;

/// <summary>
/// Represents a message to copy images to a given registry. It's deliberately NOT a formal command definition
/// because we're using this in a pipeline and the data we need will get "hydrated" accordingly.
/// </summary>
internal sealed class CopyImagesPipelineCommandRequest
{
    public required ScanCompositeBase.ScanComposite Scan { get; init; }
    /// <summary>
    /// Files is not required, so it stays null unless the initializer sets it.
    /// </summary>
    public List<FileWithScanResult> Files { get; init; }
}
