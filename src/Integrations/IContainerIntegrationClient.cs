/*
 * Declares internal image copying, either within one service or across service instances, with
 * each copy driven by its mediator command request.
 */
using Jalridex.Mddso.Containers.Mediator.CopyImage.CopyBetweenServices;
using Jalridex.Mddso.Containers.Mediator.CopyImage.CopyInService;

namespace Jalridex.Mddso.Containers.Integrations;

internal interface IContainerIntegrationClient
{
    Task CopyImage(
        CopyImageInServiceCommandRequest request,
        CancellationToken cancellationToken = default);

    Task CopyCrossInstanceImage(
        CopyImageBetweenServicesCommandRequest request,
        CancellationToken cancellationToken = default);
}
