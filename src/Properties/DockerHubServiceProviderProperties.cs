using Mddso.Common.Constants;

namespace Jalridex.Mddso.Containers.Properties;

/// <summary>
/// Specialized service provider properties for DockerHub
/// </summary>
public class DockerHubServiceProviderProperties : BaseServiceProviderProperties
{
	/// <inheritdoc />
	public override AuthenticationEnumType AuthenticationType => AuthenticationEnumType.SecretStringWithDomain;
}
