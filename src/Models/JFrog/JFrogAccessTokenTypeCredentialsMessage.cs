/*
 * Credentials message of the API_TOKEN type that carries a domain, an access-token secret and an
 * optional filter value. AccessToken reads the token from the secret and throws
 * InvalidCredentialsPayloadException when the secret or its token is null. ChangeFilterValue gives
 * back a changed copy.
 */
using System.Text.Json.Serialization;
using Mddso.Common.Exceptions;
using Mddso.Common.Helpers;
using Mddso.Common.Services.Interfaces.ServiceSpecific;

namespace Jalridex.Mddso.Containers.Models.JFrog;

[Serializable]
public sealed record JFrogAccessTokenTypeCredentialsMessage : JFrogCredentialsMessage
{
    public JFrogAccessTokenTypeCredentialsMessage(
        string Domain,
        JFrogAccessTokenSecret Secret,
        string? FilterValue = null
    )
        : base(CredentialsType.API_TOKEN)
    {
        this.Domain = Domain;
        this.Secret = Secret;
        this.FilterValue = FilterValue;
    }

    public string Domain { get; init; }

    [JsonConverter(typeof(JsonStringConverter<JFrogAccessTokenSecret>))]
    public JFrogAccessTokenSecret Secret { get; init; }
    public string? FilterValue { get; init; }

    /// <summary>
    /// JsonIgnore keeps this derived value out of serialized output, so the token is written only
    /// once, inside Secret.
    /// </summary>
    [JsonIgnore]
    public string AccessToken =>
        Secret?.AccessToken
        ?? throw new InvalidCredentialsPayloadException(typeof(JFrogAccessTokenTypeCredentialsMessage), "Secret");

    public JFrogAccessTokenTypeCredentialsMessage ChangeFilterValue(string newFilterValue)
    {
        // The with-expression builds a new record and leaves this instance unchanged.
        return this with { FilterValue = newFilterValue };
    }
}
