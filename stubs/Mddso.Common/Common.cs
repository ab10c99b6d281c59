// Replacement of the maker's common library (constants, classes, extensions, helpers, exceptions), written from this project's callers.
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using Mddso.Common.Extensions;

namespace Mddso.Common.Constants
{
    public enum AuthenticationEnumType
    {
        /// <summary>A bearer token.</summary>
        SecretStringWithDomain,
        /// <summary>Basic authentication: the token is already the encoded user:password.</summary>
        SecretStringWithDomainAndUserName,
    }
}

namespace Mddso.Common.Classes
{
    public static class CommonEnvironmentVariables
    {
        private const string IgnoreSslCertificateValidationVariable = "IGNORE_SSL_CERTIFICATE_VALIDATION";

        /// <summary>True when the environment variable IGNORE_SSL_CERTIFICATE_VALIDATION is "true".</summary>
        public static bool IsSslCertificateValidationIgnored =>
            bool.TryParse(Environment.GetEnvironmentVariable(IgnoreSslCertificateValidationVariable), out var ignored) && ignored;
    }
}

namespace Mddso.Common.Extensions
{
    public static class StringExtensions
    {
        public static string EncodeToBase64(this string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }
}

namespace Mddso.Common.Helpers
{
    public static class MetadataHelper
    {
        private const char Separator = '.';

        /// <summary>Both parts are Base64 encoded, so neither can hold the separator.</summary>
        public static string GenerateRepositoryId(string connectionName, string nativeId) =>
            connectionName.EncodeToBase64() + Separator + nativeId.EncodeToBase64();

        public static string GetRepoNativeId(string repositoryId) =>
            Encoding.UTF8.GetString(Convert.FromBase64String(repositoryId[(repositoryId.IndexOf(Separator) + 1)..]));
    }

    public static class JsonSerializerHelper
    {
        /// <summary>A fresh copy of the object, made through its JSON.</summary>
        public static T RedoObject<T>(T value) => JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value))!;
    }

    /// <summary>Writes T as one JSON string that holds T's own JSON, and reads it back.</summary>
    public class JsonStringConverter<T> : JsonConverter<T>
    {
        public override T? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
            reader.GetString() is { } json ? JsonSerializer.Deserialize<T>(json, options) : default;

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options) =>
            writer.WriteStringValue(JsonSerializer.Serialize(value, options));
    }
}

namespace Mddso.Common.Exceptions
{
    public class InvalidCredentialsPayloadException(Type messageType, string propertyName)
        : Exception($"The credentials payload of {messageType.Name} has no {propertyName}.");
}

namespace Mddso.Common.Services.Interfaces.ServiceSpecific
{
    public enum CredentialsType
    {
        API_TOKEN,
        Robot,
    }

    /// <summary>
    /// The credentials type is left out of JSON: the derived messages write it as their type discriminator.
    /// </summary>
    public abstract record CredentialsMessage([property: JsonIgnore] CredentialsType CredentialsType);
}
