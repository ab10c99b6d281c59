using Mddso.Common.Events.Discovery;
using Mddso.Common.Models;
using Jalridex.Mddso.Containers.Handlers.Interfaces;
using Jalridex.Mddso.Containers.Models.JFrog;

namespace Jalridex.Mddso.Containers.Handlers.JFrog.Interfaces;

/// <summary>
/// Defines a contract for handling container image discovery operations.
/// </summary>
public interface IJFrogDiscoveryHandler
{
    /// <summary>
    /// Handles the container image discovery request.
    /// </summary>
    /// <param name="jFrogHandler">The JFrog image handler.</param>
    /// <param name="imageHandler">The Images handler.</param>
    /// <param name="discoveryData">The discovery data, potentially containing configuration details.</param>
    /// <param name="cancellationToken">A cancellation token to observe during the operation.</param>
    /// <returns>A task that represents the asynchronous operation. The task result contains the discovery request execution information.</returns>
    Task<DiscoveryRequestFinishedInformation> Handle(
        IJFrogHandler jFrogHandler,
        IImageHandler imageHandler,
        DiscoveryData discoveryData,
        CancellationToken cancellationToken = default);
}
