/*
 * Tests ImageHandler against the registry that RegistryFixture exposes, with the handler joined to
 * the real helpers and to an InMemoryEventBus so its events can be checked. The tests push images
 * and manifest lists through the fixture, then check how a manifest list is resolved to one
 * platform, the DiscoveryException for a missing image, tag paging, and the blob URL each protocol
 * yields. The fixture is shared by every test in the class, so repositories pushed in one test
 * stay for the others.
 */
using Microsoft.Extensions.Logging.Abstractions;
using Mddso.Common.Container.Registry.Models;
using Mddso.Common.Events.Discovery;
using Mddso.Common.Models;
using Mddso.Common.Models.Pagination;
using jalridex.mdss.eventbus.common;
using Jalridex.Mddso.Containers.EventBus;
using Jalridex.Mddso.Containers.Exceptions;
using Jalridex.Mddso.Containers.Handlers;
using Jalridex.Mddso.Containers.Helpers;
using Jalridex.Mddso.Containers.Models;
using Jalridex.Mddso.Containers.Properties;

namespace Jalridex.Mddso.Containers.Tests;

public class ImageHandlerTests(RegistryFixture registry) : IClassFixture<RegistryFixture>
{
    /// <summary>
    /// xUnit builds a new class instance for each test, so each test starts with an empty bus.
    /// </summary>
    private readonly InMemoryEventBus _eventBus = new();

    /// <summary>
    /// Joined as the example joins it.
    /// </summary>
    private ImageHandler CreateImageHandler()
    {
        var httpClientHelper = new HttpClientHelper();
        return new ImageHandler(new RegistryApiEndpointBuilder(), new EventBusService(_eventBus), httpClientHelper,
            new ImageHelper(httpClientHelper), new FixedEventBusTenantProvider("tenant"), NullLogger<ImageHandler>.Instance);
    }

    /// <summary>
    /// Only Domain is set, which is enough for the Quay, Harbor and JFrog hosts. A null tag leaves
    /// the choice to the handler, and the first test expects "latest".
    /// </summary>
    private ImageConfig Config(string name, string? tag = null) => new() { Image = new Image { Name = name, Tag = tag }, Domain = registry.Domain };

    /// <summary>
    /// Builds an OCI index whose entries carry a digest and a platform. ImageHelper reads only
    /// those two fields, so the size value does not matter.
    /// </summary>
    private static string ManifestList(params (string Digest, string Os, string Architecture)[] entries) =>
        $$"""{"schemaVersion":2,"mediaType":"application/vnd.oci.image.index.v1+json","manifests":[{{string.Join(",", entries.Select(entry =>
            $$$"""{"mediaType":"application/vnd.oci.image.manifest.v1+json","digest":"{{{entry.Digest}}}","size":1,"platform":{"os":"{{{entry.Os}}}","architecture":"{{{entry.Architecture}}}"}}"""))}}]}""";

    [Fact]
    public async Task GetManifest_WithoutTag_ResolvesLatestManifestListToLinuxAmd64()
    {
        // The returned digests name the pushed manifest and layer for the assertions below.
        var attestation = await registry.PushImage("app", "attestation");
        var arm64 = await registry.PushImage("app", "arm64", "1.0");
        var amd64 = await registry.PushImage("app", "amd64");
        // The unknown/unknown entry is skipped and arm64 comes before amd64. The result therefore
        // shows that amd64 is preferred, not merely the first known entry taken.
        await registry.PushManifest("app", "application/vnd.oci.image.index.v1+json",
            ManifestList((attestation.Manifest, "unknown", "unknown"), (arm64.Manifest, "linux", "arm64"), (amd64.Manifest, "linux", "amd64")), "latest");
        // Without amd64, arm64 is the first known entry and should be chosen.
        await registry.PushManifest("app", "application/vnd.oci.image.index.v1+json",
            ManifestList((attestation.Manifest, "unknown", "unknown"), (arm64.Manifest, "linux", "arm64")), "no-amd64");
        var imageConfig = Config("app");
        var noAmd64Config = Config("app", "no-amd64");

        // Quay is used so that the host is the fixture's Domain.
        var manifest = await CreateImageHandler().GetManifest(ProtocolType.Quay, "token", imageConfig);
        var noAmd64 = await CreateImageHandler().GetManifest(ProtocolType.Quay, "token", noAmd64Config);
        // The amd64 image was pushed with one layer, so exactly one is expected.
        var layer = Assert.Single(await CreateImageHandler().GetLayersForImage(ProtocolType.Quay, manifest, imageConfig));

        // The layer carries "latest", the tag used when the config named none.
        Assert.Equal((amd64.Layer, "latest"), (layer.Digest, layer.Tag));
        Assert.Equal(arm64.Layer, Assert.Single(noAmd64.Layers!).Digest);
        // The tag the caller gave stays on the Image after resolution and is not replaced by a
        // digest.
        Assert.Equal("no-amd64", noAmd64Config.Image.Tag);
    }

    [Fact]
    public async Task GetManifest_OfAnImageTheRegistryLacks_ThrowsDiscoveryExceptionNamingIt()
    {
        var jfrogConfig = new ImageConfig { Image = new Image { Name = "missing", Tag = "1.0" }, Domain = registry.Domain, Workspace = "docker-local" };

        var quay = await Assert.ThrowsAsync<DiscoveryException>(() => CreateImageHandler().GetManifest(ProtocolType.Quay, "token", Config("missing", "1.0")));
        var jfrog = await Assert.ThrowsAsync<DiscoveryException>(() => CreateImageHandler().GetManifest(ProtocolType.JFrog, "token", jfrogConfig));

        // The message names the image as name:tag, and the JFrog message also names the
        // repository.
        Assert.Contains("'missing:1.0'", quay.Message);
        Assert.Contains("'missing:1.0' not found in repository 'docker-local'", jfrog.Message);
    }

    [Fact]
    public async Task ListTags_GivesThePageAskedFor_AndEveryTagWithoutPagination()
    {
        // One image is pushed under five tags.
        await registry.PushImage("tagged", "layer", "t1", "t2", "t3", "t4", "t5");
        var handler = CreateImageHandler();
        var credentials = new ImageCredentials { AuthToken = "token" };

        // Page 2 of size 2 skips two tags and takes the next two, the third and fourth in the
        // registry's list.
        var page = await handler.ListTags(ProtocolType.Harbor, credentials, Config("tagged"), new Pagination { Page = 2, PageSize = 2 });
        // Page 4 of size 2 starts at index 6, past the five tags, so it is empty.
        var pastTheEnd = await handler.ListTags(ProtocolType.Harbor, credentials, Config("tagged"), new Pagination { Page = 4, PageSize = 2 });
        // With no PageSize the test expects pages of ten, so page 2 starts at index 10 and is
        // empty.
        var secondPageOfTen = await handler.ListTags(ProtocolType.Harbor, credentials, Config("tagged"), new Pagination { Page = 2 });
        var all = await handler.ListTags(ProtocolType.Harbor, credentials, Config("tagged"));

        // The registry keeps no order of its own, so pages follow the order of its whole list.
        Assert.Equal(["t1", "t2", "t3", "t4", "t5"], all.Tags!.Order());
        Assert.Equal(all.Tags!.Skip(2).Take(2), page.Tags!);
        // TotalTags counts every tag, not just those on the page.
        Assert.Equal(5u, page.TotalTags);
        Assert.Empty(pastTheEnd.Tags!);
        Assert.Empty(secondPageOfTen.Tags!);
    }

    /// <summary>
    /// Each case is a protocol, a config and the expected blob URL prefix; the test appends the
    /// digest to that prefix.
    /// </summary>
    public static TheoryData<ProtocolType, ImageConfig, string> BlobUrlCases()
    {
        var image = new Image { Name = "team/web", Tag = "1.0" };
        // The Amazon cases set no Domain. The private host is built from RegistryId and Region,
        // while the public one is public.ecr.aws.
        var ecr = (bool isPrivate) => new AmazonEcrServiceProviderProperties { ImageName = "team/web", RegistryId = "123", Region = "eu-west-1", IsPrivate = isPrivate };
        // Azure keeps only the host part of RegistryEndpoint, "acr.example". JFrog puts the
        // workspace before the name. DockerHub adds "library/" only to a name without a slash, so
        // "web" becomes "library/web" and "team/web" is unchanged.
        return new()
        {
            { ProtocolType.Azure, new() { Image = image, RegistryEndpoint = "acr.example/team/web:1.0" }, "https://acr.example/v2/team/web/blobs/" },
            { ProtocolType.JFrog, new() { Image = image, Domain = "jfrog.example", Workspace = "docker-local" }, "https://jfrog.example/v2/docker-local/team/web/blobs/" },
            { ProtocolType.Quay, new() { Image = image, Domain = "quay.example" }, "https://quay.example/v2/team/web/blobs/" },
            { ProtocolType.Amazon, new() { Image = image, AmazonEcrServiceProviderProperties = ecr(true) }, "https://123.dkr.ecr.eu-west-1.amazonaws.com/v2/team/web/blobs/" },
            { ProtocolType.Amazon, new() { Image = image, AmazonEcrServiceProviderProperties = ecr(false) }, "https://public.ecr.aws/v2/team/web/blobs/" },
            { ProtocolType.DockerHub, new() { Image = image }, "https://registry-1.docker.io/v2/team/web/blobs/" },
            { ProtocolType.DockerHub, new() { Image = new Image { Name = "web", Tag = "1.0" } }, "https://registry-1.docker.io/v2/library/web/blobs/" },
            { ProtocolType.Harbor, new() { Image = image, Domain = "harbor.example" }, "https://harbor.example/v2/team/web/blobs/" },
        };
    }

    [Theory]
    [MemberData(nameof(BlobUrlCases))]
    public async Task LayersAndConfig_AreDownloadedFromTheRegistrysBlobUrls(ProtocolType protocol, ImageConfig imageConfig, string blobs)
    {
        // The manifest is built in memory, and only the URLs, digests, sizes and tag derived from
        // it are checked.
        var manifest = new RegistryManifest
        {
            Config = new LayerDto { Digest = "sha256:c", Size = 2 },
            Layers = [new LayerDto { Digest = "sha256:a", Size = 3, MediaType = "application/vnd.oci.image.layer.v1.tar" }]
        };
        var handler = CreateImageHandler();

        var layer = Assert.Single(await handler.GetLayersForImage(protocol, manifest, imageConfig));
        var config = handler.BuildConfigInfo(imageConfig, protocol, manifest);

        Assert.Equal((blobs + "sha256:a", "sha256:a", 3L, "1.0"), (layer.Url, layer.Digest, layer.Size, layer.Tag));
        Assert.Equal((blobs + "sha256:c", "sha256:c", 2L), (config.Url, config.Digest, config.Size));
    }

    [Fact]
    public async Task GetLayersForImage_OfAManifestWithErrors_PublishesFailureThenThrows()
    {
        // A manifest holding only errors and no layers.
        var manifest = new RegistryManifest { Errors = [new RegistryError { Message = "blob unknown" }] };

        var exception = await Assert.ThrowsAsync<DiscoveryException>(() => CreateImageHandler().GetLayersForImage(ProtocolType.Quay, manifest, Config("app")));

        // Exactly one failure event is published before the throw, carrying the tenant id given to
        // FixedEventBusTenantProvider.
        var published = Assert.IsType<DiscoveryRequestFinishedEvent>(Assert.Single(_eventBus.Published));
        Assert.Equal(("tenant", DiscoveryRequestFinishedState.Failure), (published.TenantId, published.DiscoveryRequestFinishedInformation!.State));
        // The registry's error text is carried into the exception message.
        Assert.Contains("blob unknown", exception.Message);
    }
}
