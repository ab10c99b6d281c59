using Mddso.Common.Constants;

namespace Jalridex.Mddso.Containers.Properties;

/// <summary>
/// Specialized service provider properties for AmazonEcr
/// </summary>
public class AmazonEcrServiceProviderProperties : BaseServiceProviderProperties
{
	/// <inheritdoc />
	public override AuthenticationEnumType AuthenticationType { get; }
	
	/// <summary>
	/// RegistryId which we can take from the main view of the dashboard.
	/// </summary>
	public string? RegistryId { get; set; }
	
	/// <summary>
	/// The region to search in for the registry.
	/// </summary>
	public string? Region { get; set; }
	
	/// <summary>
	/// Describes whether we're going to query private repositories or not.
	/// </summary>
	public bool IsPrivate { get; set; }
}
