/*
 * Pairs a deserialized response body with its response headers, alongside an empty configuration
 * class.
 */
using System.Net.Http.Headers;

namespace Jalridex.Mddso.Containers.Classes;

public class ContentWithHeadersResponse<T>
{
    public T? Content { get; init; }

    /// <summary>
    /// The response headers.
    /// </summary>
    public required HttpResponseHeaders Headers { get; init; }
}

public class HttpClientConfigurations { }
