using Mddso.Common.Constants;

namespace Jalridex.Mddso.Containers.Properties;

/// <summary>
/// Specialized service provider properties for JFrog
/// </summary>
public class JFrogServiceProviderProperties : BaseServiceProviderProperties
{
	/// <inheritdoc />
	public override AuthenticationEnumType AuthenticationType => AuthenticationEnumType.SecretStringWithDomain;

	/// <summary>
	/// Domain name
	/// </summary>
	public required string Domain { get; init; }
	
	/// <summary>
	/// Workspace name
	/// </summary>
	public required string Workspace { get; init; }
}
