using System.Net;

namespace Jalridex.Mddso.Containers.Exceptions;

/// <summary>
/// A response whose status code is not a success.
/// </summary>
public class HttpClientHelperException(HttpStatusCode statusCode, string message) : Exception(message)
{
    public HttpStatusCode StatusCode { get; } = statusCode;
}
