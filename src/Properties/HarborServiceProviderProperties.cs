using Mddso.Common.Constants;

namespace Jalridex.Mddso.Containers.Properties;

/// <summary>
/// Specialized service provider properties for Harbor
/// </summary>
public class HarborServiceProviderProperties : BaseServiceProviderProperties
{
	/// <inheritdoc />
	public override AuthenticationEnumType AuthenticationType => AuthenticationEnumType.SecretStringWithDomainAndUserName;

	/// <summary>
	/// Domain name
	/// </summary>
	public required string Domain { get; init; }
}
