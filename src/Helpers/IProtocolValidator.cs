using Mddso.Common.Models;

namespace Jalridex.Mddso.Containers.Helpers;

/// <summary>
/// Defines a contract for validating ProtocolType values.
/// </summary>
public interface IProtocolValidator
{
    /// <summary>
    /// Determines whether the specified protocol is valid.
    /// </summary>
    /// <param name="protocolType">The ProtocolType value to validate.</param>
    /// <returns>A ProtocolValidatorResult indicating whether the protocol is valid, and if set, an error message.</returns>
    ProtocolValidatorResult IsValid(ProtocolType protocolType);
}
