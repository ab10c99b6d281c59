// Stand-ins for the maker's event bus and its tenant provider: they let the project's code run without the bus service.
namespace jalridex.mdss.eventbus.common;

/// <summary>Stand-in tenant provider: the tenant id it is given.</summary>
public class FixedEventBusTenantProvider(string tenantId) : IEventBusTenantProvider
{
    public string TenantId { get; } = tenantId;
}

/// <summary>Stand-in event bus: keeps each published message, in order.</summary>
public class InMemoryEventBus : IEventBus
{
    private readonly List<object> _published = [];

    public IReadOnlyList<object> Published => _published;

    public Task Publish(object message, CancellationToken cancellationToken = default)
    {
        _published.Add(message);
        return Task.CompletedTask;
    }
}
