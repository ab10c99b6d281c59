// Replacement of the maker's common library (events, data, the event bus and other shared types), written from this project's callers.
namespace Mddso.Common.Events.Discovery
{
    public enum DiscoveryRequestFinishedState
    {
        Failure,
    }

    public record DiscoveryRequestFinishedInformation(DiscoveryRequestFinishedState State)
    {
        public string? CurrentFolderDetails { get; init; }
        public IEnumerable<string>? SubFolders { get; init; }
    }

    public record DiscoveryRequestFinishedEvent
    {
        public string? TenantId { get; init; }
        public string? ScanId { get; init; }
        public string? ScanExecutionId { get; init; }
        public DiscoveryRequestFinishedInformation? DiscoveryRequestFinishedInformation { get; init; }
    }

    public class DiscoveryData { }

    public class DiscoveryInformation { }

    public class StorageSpecificDiscoveryData { }

    public class StorageMessage { }
}

namespace Mddso.Common.Data.Projections
{
    public class ScanCompositeProjectionSql
    {
        public Guid Id { get; init; }
        public string? RepositoryId { get; init; }
        public string? RepositoryReference { get; init; }
    }
}

namespace Mddso.Common.Data.Composites
{
    public class ScanCompositeBase
    {
        public class ScanComposite { }
    }
}

namespace Mddso.Common.Data.Entities.ExtendedEntities
{
    public class FileWithScanResult { }
}

namespace jalridex.mdcs.common
{
    public class DockerImageDownloadObjectInformation { }
}

namespace jalridex.mdss.eventbus.common
{
    public interface IEventBusTenantProvider
    {
        string TenantId { get; }
    }

    public interface IEventBus
    {
        Task Publish(object message, CancellationToken cancellationToken = default);
    }
}
