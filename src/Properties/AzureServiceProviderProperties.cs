using Mddso.Common.Constants;

namespace Jalridex.Mddso.Containers.Properties;

/// <summary>
/// Specialized service provider properties for Azure
/// </summary>
public class AzureServiceProviderProperties : BaseServiceProviderProperties
{
	/// <inheritdoc />
	public override AuthenticationEnumType AuthenticationType => AuthenticationEnumType.SecretStringWithDomainAndUserName;
	
	/// <summary>
	/// The registry endpoint which also contains the image name
	/// (i.e. myregistry.azurecr.io/images/initcontainer:latest)
	/// </summary>
	public required string RegistryEndpoint { get; init; }
}
