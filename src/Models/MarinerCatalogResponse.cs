using System.Text.Json.Serialization;

namespace Jalridex.Mddso.Containers.Models;

/// <summary>
/// JSON response for license verification API request
/// </summary>
[Serializable]
internal sealed class LicenseValidationResponse
{
    /// <summary>
    /// Storage license result
    /// </summary>
    [JsonPropertyName("AmazonS3LicenseResult")]
    public required StorageLicenseResult LicenseResult { get; init; }
}

/// <summary>
/// JSON license result for license verification API request
/// </summary>
[Serializable]
internal sealed class StorageLicenseResult
{
    /// <summary>
    /// Represents whether license is valid or not. Tells whether product can be used in context
    /// provided by customer.
    /// </summary>
    public required bool IsValid { get; init; }
}
