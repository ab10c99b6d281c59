/*
 * Starts a local docker-registry process over TLS for the tests and pushes blobs, manifests and
 * images into it through the registry's HTTP API. The constructor writes a throwaway certificate,
 * key and config into a temp directory, picks a free loopback port, starts the process and polls
 * the API root until it answers. The push helpers share one HttpClient that accepts the
 * self-signed certificate, and Dispose stops the process and then deletes the directory.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Jalridex.Mddso.Containers.Tests;

/// <summary>
/// Debian's docker-registry on 127.0.0.1 with a self-signed certificate, and the SSL-ignore setting on.
/// </summary>
public sealed class RegistryFixture : IDisposable
{
    private readonly string _directory = Directory.CreateTempSubdirectory("registry").FullName;
    private readonly Process _registry;
    private readonly HttpClient _client;

    public string Domain { get; }

    public RegistryFixture()
    {
        // ImageHandler reads the setting once, when its type first initialises.
        Environment.SetEnvironmentVariable("IGNORE_SSL_CERTIFICATE_VALIDATION", "true");

        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var names = new SubjectAlternativeNameBuilder();
        names.AddIpAddress(IPAddress.Loopback);
        request.CertificateExtensions.Add(names.Build());
        using var certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        File.WriteAllText(Path.Combine(_directory, "cert.pem"), certificate.ExportCertificatePem());
        File.WriteAllText(Path.Combine(_directory, "key.pem"), key.ExportPkcs8PrivateKeyPem());

        // Binding to port 0 makes the system pick a free port. The listener is stopped right away
        // so the registry can bind that port itself.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Domain = $"127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();

        var config = Path.Combine(_directory, "config.yml");
        File.WriteAllText(config, $"""
            version: 0.1
            log:
              level: error
              accesslog:
                disabled: true
            storage:
              filesystem:
                rootdirectory: {_directory}/data
            http:
              addr: {Domain}
              tls:
                certificate: {_directory}/cert.pem
                key: {_directory}/key.pem
            """);
        _registry = Process.Start("docker-registry", ["serve", config]);
        // The client accepts the self-signed certificate, and its base address ends in /v2/ so the
        // helpers can pass paths relative to the API root.
        _client = new HttpClient(new HttpClientHandler
        {
            ServerCertificateCustomValidationCallback = HttpClientHandler.DangerousAcceptAnyServerCertificateValidator
        }) { BaseAddress = new Uri($"https://{Domain}/v2/") };

        // Blocking calls wrap connection failures in AggregateException. These are retried every
        // 100 ms until attempt reaches 100, after which the exception leaves the constructor.
        for (var attempt = 0; ; attempt++)
        {
            try
            {
                if (_client.GetAsync("").Result.IsSuccessStatusCode) break;
            }
            catch (AggregateException) when (attempt < 100)
            {
            }
            Thread.Sleep(100);
        }
    }

    /// <summary>
    /// Produces "sha256:" followed by 64 lowercase hex characters of the SHA-256 of the content.
    /// </summary>
    public static string Digest(byte[] content) => "sha256:" + Convert.ToHexStringLower(SHA256.HashData(content));

    public async Task<string> PushBlob(string name, byte[] content)
    {
        var digest = Digest(content);
        // The POST opens an upload session, and its Location header may be relative, so it is
        // resolved against the base address.
        var start = await _client.PostAsync($"{name}/blobs/uploads/", null);
        start.EnsureSuccessStatusCode();
        var location = new Uri(_client.BaseAddress!, start.Headers.Location!);
        // The digest joins any existing query with "&", for example "?_state=x" becomes
        // "?_state=x&digest=sha256:...", and otherwise starts the query with "?".
        var separator = location.Query.Length > 0 ? "&" : "?";
        (await _client.PutAsync($"{location}{separator}digest={digest}", new ByteArrayContent(content))).EnsureSuccessStatusCode();
        return digest;
    }

    /// <summary>
    /// Pushes the manifest under each reference and returns its digest.
    /// </summary>
    public async Task<string> PushManifest(string name, string mediaType, string manifest, params string[] references)
    {
        // The digest is taken over the same UTF-8 bytes that StringContent sends, so it matches
        // the digest of the stored manifest.
        var digest = Digest(Encoding.UTF8.GetBytes(manifest));
        // The digest is appended as a last reference, so the manifest is also pushed under its own
        // digest.
        foreach (var reference in references.Append(digest))
        {
            // A new content object is built for each PUT rather than reusing one instance across
            // requests.
            var content = new StringContent(manifest);
            content.Headers.ContentType = new(mediaType);
            (await _client.PutAsync($"{name}/manifests/{reference}", content)).EnsureSuccessStatusCode();
        }
        return digest;
    }

    /// <summary>
    /// Pushes a one-layer OCI image and returns its manifest's digest and its layer's digest.
    /// </summary>
    public async Task<(string Manifest, string Layer)> PushImage(string name, string layerText, params string[] tags)
    {
        // The config is the two-byte blob "{}". The config blob is pushed before the layer blob,
        // in the order the interpolations are evaluated.
        var config = Encoding.UTF8.GetBytes("{}");
        var layer = Encoding.UTF8.GetBytes(layerText);
        // With a $$ raw string, the single braces are literal JSON and only the doubled braces are
        // interpolated.
        var manifest = $$"""
            {"schemaVersion":2,"mediaType":"application/vnd.oci.image.manifest.v1+json",
             "config":{"mediaType":"application/vnd.oci.image.config.v1+json","digest":"{{await PushBlob(name, config)}}","size":{{config.Length}}},
             "layers":[{"mediaType":"application/vnd.oci.image.layer.v1.tar","digest":"{{await PushBlob(name, layer)}}","size":{{layer.Length}}}]}
            """;
        return (await PushManifest(name, "application/vnd.oci.image.manifest.v1+json", manifest, tags), Digest(layer));
    }

    public void Dispose()
    {
        // The call waits for the process to exit so the directory is no longer in use when it is
        // deleted.
        _registry.Kill();
        _registry.WaitForExit();
        _client.Dispose();
        Directory.Delete(_directory, true);
    }
}
