namespace Jalridex.Mddso.Containers.Services.Interfaces;

/// <summary>
/// Interface for the Containers Bilbo's service that remediates containers using Harbor.
/// </summary>
public interface IRemediationService
{
    /// <summary>
    /// Starts the execution.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>A task that represents the asynchronous operation.</returns>
    Task OnStarted(CancellationToken cancellationToken = default);
}
