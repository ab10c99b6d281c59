using Mddso.Common.Events.Discovery;
using jalridex.mdss.eventbus.common;

namespace Jalridex.Mddso.Containers.EventBus;

/// <summary>
/// Hands the project's events to the event bus.
/// </summary>
public sealed class EventBusService(IEventBus eventBus) : IEventBusService
{
    /// <inheritdoc />
    public Task PublishDiscoveryRequestFinished(DiscoveryRequestFinishedEvent discoveryRequestFinishedEvent, CancellationToken cancellationToken = default)
        => eventBus.Publish(discoveryRequestFinishedEvent, cancellationToken);
}
