using Mddso.Common.Exceptions;
using Mddso.Common.Helpers;
using Mddso.Common.Services.Interfaces.ServiceSpecific;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Jalridex.Mddso.Containers.Models.JFrog;

/*
 * For the adapter team:
 * Never use CredentialsType when creating a new instance of CredentialsMessage. Instead use
 * the inherited type for the credentials message i.e. JFrogAccessTokenTypeCredentialsMessage : CredentialsMessage
 * determines the type. Then set the appropriate secrets needed. Then we will do all
 * of the serialization needed
 */
/// <summary>
/// Base class for all JFrog credentials.
/// </summary>
[JsonPolymorphic(TypeDiscriminatorPropertyName = "CredentialsType")]
[JsonDerivedType(typeof(JFrogAccessTokenTypeCredentialsMessage), 0)]
public abstract record JFrogCredentialsMessage(CredentialsType CredentialsType) : CredentialsMessage(CredentialsType);

/// <summary>
/// JFrog access token secret.
/// </summary>
[Serializable]
public sealed record JFrogAccessTokenSecret(string AccessToken);
