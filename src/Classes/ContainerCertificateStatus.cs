using Mddso.Common.Models;

namespace Jalridex.Mddso.Containers.Classes;

public class ContainerCertificateStatus
{
    public ProtocolType ProtocolType { get; init; }

    /// <summary>
    /// When true, the server's certificate is not checked.
    /// </summary>
    public bool IsSSLCertificateValidationDisabled { get; init; }
}
