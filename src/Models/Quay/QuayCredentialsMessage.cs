using Mddso.Common.Exceptions;
using Mddso.Common.Helpers;
using Mddso.Common.Services.Interfaces.ServiceSpecific;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Jalridex.Mddso.Containers.Models.Quay;

/*
 * For the adapter team:
 * Never use CredentialsType when creating a new instance of CredentialsMessage. Instead use
 * the inherited type for the credentials message i.e. QuayRobotTypeCredentialsMessage : CredentialsMessage
 * determines the type. Then set the appropriate secrets needed. Then we will do all
 * of the serialization needed
 */
/// <summary>
/// Base class for all Quay credentials.
/// </summary>
[JsonPolymorphic(TypeDiscriminatorPropertyName = "CredentialsType")]
[JsonDerivedType(typeof(QuayRobotTypeCredentialsMessage), 0)]
public abstract record QuayCredentialsMessage(CredentialsType CredentialsType) : CredentialsMessage(CredentialsType);

/// <summary>
/// Specialization for Quay credentials based on the robot secret.
/// </summary>
[Serializable]
public sealed record QuayRobotTypeCredentialsMessage : QuayCredentialsMessage
{
    /// <summary>
    /// The subclass fixes the credentials type to Robot, so callers never pass it in.
    /// </summary>
    public QuayRobotTypeCredentialsMessage(string Domain, QuayRobotSecret Secret) : base(CredentialsType.Robot)
    {
        this.Domain = Domain;
        this.Secret = Secret;
    }

    public string Domain { get; init; }

    [JsonConverter(typeof(JsonStringConverter<QuayRobotSecret>))]
    public QuayRobotSecret Secret { get; init; }

    /// <summary>
    /// Left out of the JSON because it only reads Secret; throws when Secret or its token is null.
    /// </summary>
    [JsonIgnore]
    public string ApplicationToken =>
        Secret?.ApplicationToken ?? throw new InvalidCredentialsPayloadException(typeof(QuayRobotTypeCredentialsMessage), nameof(Secret));

    /// <summary>
    /// Follows the same null rule as ApplicationToken.
    /// </summary>
    [JsonIgnore]
    public string RobotToken =>
        Secret?.RobotToken ?? throw new InvalidCredentialsPayloadException(typeof(QuayRobotTypeCredentialsMessage), nameof(Secret));
    /// <summary>
    /// Returns a copy with only Domain replaced; the copy shares the same Secret instance.
    /// </summary>
    public QuayRobotTypeCredentialsMessage ChangeDomain(string newDomain) => this with { Domain = newDomain };
}

/// <summary>
/// Quay robot secret
/// </summary>
[Serializable]
public sealed record QuayRobotSecret(string ApplicationToken, string RobotToken);
