using Mddso.Common.Constants;

namespace Jalridex.Mddso.Containers.Properties;

/// <inheritdoc />
public class AmazonPublicEcrServiceProviderProperties : AmazonEcrServiceProviderProperties
{
	/// <inheritdoc />
	public override AuthenticationEnumType AuthenticationType => AuthenticationEnumType.SecretStringWithDomain;
}

/// <inheritdoc />
public class AmazonPrivateEcrServiceProviderProperties : AmazonEcrServiceProviderProperties
{
	/// <inheritdoc />
	public override AuthenticationEnumType AuthenticationType => AuthenticationEnumType.SecretStringWithDomainAndUserName;
}
