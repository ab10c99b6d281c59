using System.Net.Http.Headers;
using Mddso.Common.Constants;
using Jalridex.Mddso.Containers.Classes;

namespace Jalridex.Mddso.Containers.Helpers;

/// <summary>
/// The ReadAsType overloads split by auth style. One takes a token plus an AuthenticationEnumType.
/// The other takes prebuilt header objects plus an optional request hook and completion option.
/// </summary>
public interface IHttpClientHelper
{
    /// <summary>
    /// Sends a generic HTTP request and handles authentication, deserialization and returns the response along with headers.
    /// </summary>
    /// <typeparam name="T">The response data type to deserialize into.</typeparam>
    /// <param name="url">The request URL.</param>
    /// <param name="token">Authentication token value.</param>
    /// <param name="authType">Type of authentication (Basic, Token, Bearer).</param>
    /// <param name="httpClientConfigurations">Optional client configuration values.</param>
    /// <param name="containerCertificateStatus">Container certificate status.</param>
    /// <param name="cancellationToken">Cancellation token to cancel the operation.</param>
    /// <returns>The HTTP response with headers</returns>
    /// <exception cref="HttpClientException">Thrown if the response status code is not successful.</exception>
    /// <exception cref="JsonDeserializationException">Thrown if deserialization fails.</exception>
    Task<ContentWithHeadersResponse<T>> ReadAsTypeWithHeaders<T>(
        string url,
        string token,
        AuthenticationEnumType authType,
        HttpClientConfigurations httpClientConfigurations = null,
        ContainerCertificateStatus containerCertificateStatus = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Sends a generic HTTP request and handles deserialization, returning the deserialized object.
    /// </summary>
    /// <typeparam name="T">The response data type to deserialize into.</typeparam>
    /// <param name="url">The request URL.</param>
    /// <param name="token">Authentication token value.</param>
    /// <param name="authType">Type of authentication (Basic, Token, Bearer).</param>
    /// <param name="httpClientConfigurations">Optional client configuration values.</param>
    /// <param name="containerCertificateStatus">Container certificate status.</param>
    /// <param name="cancellationToken">Cancellation token to cancel the operation.</param>
    /// <returns>The deserialized response content or null if no content</returns>
    /// <exception cref="HttpClientException">Thrown if the response status code is not successful.</exception>
    /// <exception cref="JsonDeserializationException">Thrown if deserialization fails.</exception>
    Task<T> ReadAsType<T>(
        string url,
        string token,
        AuthenticationEnumType authType,
        HttpClientConfigurations httpClientConfigurations = null,
        ContainerCertificateStatus containerCertificateStatus = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Sends a generic HTTP request and handles deserialization, returning the deserialized object.
    /// </summary>
    /// <typeparam name="T">The response data type to deserialize into.</typeparam>
    /// <param name="url">The request URL.</param>
    /// <param name="headers">List of headers</param>
    /// <param name="configureRequest">Optional action to modify the request message.</param>
    /// <param name="httpCompletionOption">HttpContent Completion Option</param>
    /// <param name="containerCertificateStatus">Container certificate status.</param>
    /// <param name="cancellationToken">Cancellation token to cancel the operation.</param>
    /// <returns>The deserialized response content or null if no content</returns>
    /// <exception cref="HttpClientException">Thrown if the response status code is not successful.</exception>
    /// <exception cref="JsonDeserializationException">Thrown if deserialization fails.</exception>
    Task<T> ReadAsType<T>(
        string url,
        List<object> headers = null,
        Action<HttpRequestMessage> configureRequest = null,
        HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseContentRead,
        ContainerCertificateStatus containerCertificateStatus = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Unlike ReadAsType, authType comes before token here. The body is supplied by the caller as
    /// HttpContent.
    /// </summary>
    Task<T> PostAsType<T>(
        string url,
        HttpContent content,
        AuthenticationEnumType authType,
        string token,
        HttpClientConfigurations httpClientConfigurations = null,
        ContainerCertificateStatus containerCertificateStatus = null,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// The scheme is a plain string here, not the AuthenticationEnumType used elsewhere. It goes
    /// into AuthenticationHeaderValue as scheme, with the token as its parameter.
    /// </summary>
    AuthenticationHeaderValue CreateAuthenticationHeader(string authType, string token);

    /// <summary>
    /// A null quality leaves the q parameter off. HTTP q-values run from 0 to 1.
    /// </summary>
    MediaTypeWithQualityHeaderValue CreateMediaTypeHeader(string mediaType, double? quality = null);

    /// <summary>
    /// The list is typed as object, so it can hold both the authentication and the media-type
    /// header values built above.
    /// </summary>
    List<object> AppendHeader(List<object> headers, object header);

    /// <summary>
    /// No deserialization happens here; the result is two strings. The default ResponseContentRead
    /// waits for the full body before completing.
    /// </summary>
    Task<(string, string)> GetStringResponse(
        string url,
        List<object> headers,
        HttpCompletionOption completion = HttpCompletionOption.ResponseContentRead,
        ContainerCertificateStatus containerCertificateStatus = null,
        CancellationToken cancellationToken = default);
}
