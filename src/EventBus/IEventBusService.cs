/*
 * Contract for publishing a discovery-finished event, with cancellation as an option.
 */
using Mddso.Common.Events.Discovery;

namespace Jalridex.Mddso.Containers.EventBus;

public interface IEventBusService
{
    Task PublishDiscoveryRequestFinished(DiscoveryRequestFinishedEvent discoveryRequestFinishedEvent, CancellationToken cancellationToken = default);
}
