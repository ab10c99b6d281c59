/*
 * Sends GET and POST requests to registries through two static HttpClient instances, one of which
 * accepts any server certificate, and turns the bodies into typed results. Each public request
 * method goes through Send. Send copies the header objects onto the request, picks the client from
 * ContainerCertificateStatus, and throws HttpClientHelperException on a non-success status.
 * Deserialize then reads the body as JSON with the Web defaults. Headers travel as a List<object>
 * built with AuthenticationHeaders, CreateMediaTypeHeader and AppendHeader. Send applies only
 * authorization and accept values and passes over any other object.
 */
using System.Net.Http.Headers;
using System.Text.Json;
using Mddso.Common.Constants;
using Jalridex.Mddso.Containers.Classes;
using Jalridex.Mddso.Containers.Exceptions;

namespace Jalridex.Mddso.Containers.Helpers;

/// <summary>
/// Sends registry requests; the header list holds AuthenticationHeaderValue and
/// MediaTypeWithQualityHeaderValue objects.
/// </summary>
public sealed class HttpClientHelper : IHttpClientHelper
{
    /// <summary>
    /// The clients are static, so all instances and calls share them and their connections. Headers
    /// are therefore set on each request, never on the client.
    /// </summary>
    private static readonly HttpClient Client = new();
    /// <summary>
    /// Used only when a ContainerCertificateStatus with IsSSLCertificateValidationDisabled set to
    /// true is passed.
    /// </summary>
    private static readonly HttpClient ClientWithoutCertificateValidation = new(new HttpClientHandler
    {
        ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator
    });

    /// <summary>
    /// A bearer token, or Basic for a token that is already the encoded user:password.
    /// </summary>
    private static string GetAuthenticationScheme(AuthenticationEnumType authType) =>
        authType == AuthenticationEnumType.SecretStringWithDomainAndUserName ? "Basic" : "Bearer";

    /// <inheritdoc />
    public async Task<ContentWithHeadersResponse<T>> ReadAsTypeWithHeaders<T>(string url, string token, AuthenticationEnumType authType,
        HttpClientConfigurations httpClientConfigurations = null, ContainerCertificateStatus containerCertificateStatus = null,
        CancellationToken cancellationToken = default)
    {
        // Only an Authorization header is sent, with no Accept list, so the registry picks the
        // body's content type.
        using var response = await Send(new HttpRequestMessage(HttpMethod.Get, url), AuthenticationHeaders(authType, token),
            HttpCompletionOption.ResponseContentRead, containerCertificateStatus, cancellationToken);
        // Content is awaited before the response is disposed at the end of the method.
        return new ContentWithHeadersResponse<T>
        {
            Content = await Deserialize<T>(response, cancellationToken),
            Headers = response.Headers
        };
    }

    /// <inheritdoc />
    public Task<T> ReadAsType<T>(string url, string token, AuthenticationEnumType authType,
        HttpClientConfigurations httpClientConfigurations = null, ContainerCertificateStatus containerCertificateStatus = null,
        CancellationToken cancellationToken = default)
        => ReadAsType<T>(url, AuthenticationHeaders(authType, token), null, HttpCompletionOption.ResponseContentRead,
            containerCertificateStatus, cancellationToken);

    /// <inheritdoc />
    public async Task<T> ReadAsType<T>(string url, List<object> headers = null, Action<HttpRequestMessage> configureRequest = null,
        HttpCompletionOption httpCompletionOption = HttpCompletionOption.ResponseContentRead,
        ContainerCertificateStatus containerCertificateStatus = null, CancellationToken cancellationToken = default)
    {
        var request = new HttpRequestMessage(HttpMethod.Get, url);
        // The callback runs before Send adds the header list. An AuthenticationHeaderValue in the
        // list therefore replaces any Authorization it set, while Accept values are added to its
        // own.
        configureRequest?.Invoke(request);
        using var response = await Send(request, headers, httpCompletionOption, containerCertificateStatus, cancellationToken);
        return await Deserialize<T>(response, cancellationToken);
    }

    /// <inheritdoc />
    public async Task<T> PostAsType<T>(string url, HttpContent content, AuthenticationEnumType authType, string token,
        HttpClientConfigurations httpClientConfigurations = null, ContainerCertificateStatus containerCertificateStatus = null,
        CancellationToken cancellationToken = default)
    {
        using var response = await Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = content },
            AuthenticationHeaders(authType, token), HttpCompletionOption.ResponseContentRead, containerCertificateStatus, cancellationToken);
        return await Deserialize<T>(response, cancellationToken);
    }

    /// <inheritdoc />
    public AuthenticationHeaderValue CreateAuthenticationHeader(string authType, string token) => new(authType, token);

    /// <inheritdoc />
    public MediaTypeWithQualityHeaderValue CreateMediaTypeHeader(string mediaType, double? quality = null) =>
        quality.HasValue ? new(mediaType, quality.Value) : new(mediaType);

    /// <inheritdoc />
    public List<object> AppendHeader(List<object> headers, object header)
    {
        // Changes and returns the same list, so the return value can be chained or ignored.
        headers.Add(header);
        return headers;
    }

    /// <inheritdoc />
    public async Task<(string, string)> GetStringResponse(string url, List<object> headers,
        HttpCompletionOption completion = HttpCompletionOption.ResponseContentRead,
        ContainerCertificateStatus containerCertificateStatus = null, CancellationToken cancellationToken = default)
    {
        using var response = await Send(new HttpRequestMessage(HttpMethod.Get, url), headers, completion, containerCertificateStatus, cancellationToken);
        // The body is read as text whatever its type. The second item is the bare media type
        // without parameters, such as "application/vnd.oci.image.index.v1+json", or null when the
        // response has no Content-Type.
        return (await response.Content.ReadAsStringAsync(cancellationToken), response.Content.Headers.ContentType?.MediaType);
    }

    /// <summary>
    /// An empty token sends no Authorization header.
    /// </summary>
    internal static List<object> AuthenticationHeaders(AuthenticationEnumType authType, string token) =>
        string.IsNullOrEmpty(token) ? [] : [new AuthenticationHeaderValue(GetAuthenticationScheme(authType), token)];

    private static async Task<HttpResponseMessage> Send(HttpRequestMessage request, List<object> headers, HttpCompletionOption completion,
        ContainerCertificateStatus containerCertificateStatus, CancellationToken cancellationToken)
    {
        // Disposing the request also disposes its content, so a PostAsType caller's HttpContent
        // cannot be sent again.
        using (request)
        {
            // A null header list sends the request with no added headers.
            foreach (var header in headers ?? [])
            {
                // Objects of any other type fall through both cases and are dropped without error.
                switch (header)
                {
                    case AuthenticationHeaderValue authorization:
                        // This is an assignment, so when the list holds several authentication
                        // values, the last one wins.
                        request.Headers.Authorization = authorization;
                        break;
                    case MediaTypeWithQualityHeaderValue accept:
                        // Accept values add up; ImageHelper's list adds four of them.
                        request.Headers.Accept.Add(accept);
                        break;
                }
            }

            // A null status counts as false, so certificate checking stays on unless it was
            // explicitly turned off.
            var client = containerCertificateStatus?.IsSSLCertificateValidationDisabled == true ? ClientWithoutCertificateValidation : Client;
            // With ResponseHeadersRead this returns once the headers arrive, and the caller reads
            // the body inside its own using block.
            var response = await client.SendAsync(request, completion, cancellationToken);
            if (!response.IsSuccessStatusCode)
            {
                response.Dispose();
                throw new HttpClientHelperException(response.StatusCode,
                    $"{request.Method} {request.RequestUri} answered {(int)response.StatusCode} {response.ReasonPhrase}.");
            }
            // From here on the caller owns the response and disposes it with using.
            return response;
        }
    }

    /// <summary>
    /// An empty body gives the default of T.
    /// </summary>
    private static async Task<T> Deserialize<T>(HttpResponseMessage response, CancellationToken cancellationToken)
    {
        var body = await response.Content.ReadAsStringAsync(cancellationToken);
        // An empty body gives default(T), which is null for reference types, and so does a body of
        // "null". Text that is not valid JSON throws JsonException.
        return string.IsNullOrEmpty(body) ? default : JsonSerializer.Deserialize<T>(body, JsonSerializerOptions.Web);
    }
}
