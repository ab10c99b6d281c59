using Mddso.Common.Events.Discovery;

namespace Jalridex.Mddso.Containers.Models.Quay;

/// <summary>
/// The base model for a Quay storage discovery message.
/// </summary>
[Serializable]
internal class QuayStorageMessage : StorageMessage
{
    
}
