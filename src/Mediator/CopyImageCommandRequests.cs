/*
 * Declares two empty request classes, each in its own nested namespace, holding no data.
 */
namespace Jalridex.Mddso.Containers.Mediator.CopyImage.CopyInService
{
    public class CopyImageInServiceCommandRequest { }
}

namespace Jalridex.Mddso.Containers.Mediator.CopyImage.CopyBetweenServices
{
    public class CopyImageBetweenServicesCommandRequest { }
}
