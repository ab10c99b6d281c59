using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;
using Mddso.Common.Constants;

namespace Jalridex.Mddso.Containers.Properties;

/// <summary>
/// Base class for service provider properties
/// </summary>
public abstract class BaseServiceProviderProperties
{
	/// <summary>
	/// Name of the image to use
	/// </summary>
	/// <value>
	/// Depending on your registry this can be a fully qualified name for an image
	/// (i.e. docker.io/library/nginx) or just the image name (ex: nginx)
	/// </value>
	public required string ImageName { get; init; }

	/// <inheritdoc cref="Mddso.Common.Constants.AuthenticationEnumType"/>
	public abstract AuthenticationEnumType AuthenticationType { get; }
}
