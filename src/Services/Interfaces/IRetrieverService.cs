namespace Jalridex.Mddso.Containers.Services.Interfaces;

/// <summary>
/// Interface for the containers retriever service.
/// </summary>
internal interface IRetrieverService
{
    /// <summary>
    /// Starts the execution
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>A task that represents the asynchronous operation.</returns>
    Task OnStarted(CancellationToken cancellationToken = default);
}
