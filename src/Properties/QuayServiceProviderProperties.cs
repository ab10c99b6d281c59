using Mddso.Common.Constants;

namespace Jalridex.Mddso.Containers.Properties;

/// <summary>
/// Specialized service provider properties for Quay
/// </summary>
public class QuayServiceProviderProperties : BaseServiceProviderProperties
{
	/// <inheritdoc />
	public override AuthenticationEnumType AuthenticationType => AuthenticationEnumType.SecretStringWithDomain;
	
	/// <summary>
	/// Domain name
	/// </summary>
	public required string Domain { get; init; }
}
