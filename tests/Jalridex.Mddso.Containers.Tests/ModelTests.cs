/*
 * Checks the JFrog and Quay model mappers against fixed inputs. Repository ids made by the mappers
 * are fed back through a scan projection into the discovery-data readers, and the tests compare
 * the workspace, image name and tag that come out. Other tests check JSON parsing of registry
 * listings and webhook payloads, and the serialization, validation and copy methods of the
 * credentials messages.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Mddso.Common.Data.Projections;
using Mddso.Common.Events.Discovery;
using Mddso.Common.Exceptions;
using Jalridex.Mddso.Containers.Exceptions;
using Jalridex.Mddso.Containers.Models.JFrog;
using Jalridex.Mddso.Containers.Models.JFrog.Webhooks;
using Jalridex.Mddso.Containers.Models.Quay;

namespace Jalridex.Mddso.Containers.Tests;

public class ModelTests
{
    /// <summary>
    /// Shared by every scan that Scan builds, so the exception test can look for this id in each
    /// message.
    /// </summary>
    private static readonly Guid ScanId = Guid.NewGuid();

    /// <summary>
    /// Only the id, repository id and reference are set, which is all the discovery readers are
    /// given here.
    /// </summary>
    private static ScanCompositeProjectionSql Scan(string? repositoryId, string? reference) =>
        new() { Id = ScanId, RepositoryId = repositoryId, RepositoryReference = reference };

    [Fact]
    public void JFrogRepositoryIds_AreReadBackFromAScan()
    {
        // The list mapper and the single mapper must encode the repository the same way, since all
        // three ids are read back the same way below.
        var repositories = new RawJFrogRepositories { Repositories = ["team/web", "team/api"] }
            .ToJFrogRepositories("docker-local", "connection").ToList();
        var single = JFrogRepositoryMapper.ToJFrogRepository("team/db", "docker-local", "connection");

        // The reference "1.0" has no colon, so each tag is the whole reference and each image name
        // comes from the repository id alone.
        var read = repositories.Append(single)
            .Select(repository => JFrogDiscoveryData.FromRequestDiscoveryStartEvent(Scan(repository.Id, "1.0"), new DiscoveryInformation()))
            .Select(data => (data.Workspace, data.ImageName, data.Tag));
        var dto = single.ToDto();

        Assert.Equal([("docker-local", "team/web", "1.0"), ("docker-local", "team/api", "1.0"), ("docker-local", "team/db", "1.0")], read);
        Assert.Equal((single.Id, single.Name, true, "docker-local"), (dto.Id, dto.Name, dto.Private, dto.Workspace));
    }

    /// <summary>
    /// In the second case the last colon sits before "1.2", so the port's colon stays in the image
    /// name. Without a colon, or when either side of the last colon is empty, the image name comes
    /// from the repository id and the whole reference becomes the tag.
    /// </summary>
    [Theory]
    [InlineData("team/web:1.2", "team/web", "1.2")]
    [InlineData("registry:5000/team/web:1.2", "registry:5000/team/web", "1.2")]
    [InlineData("latest", "encoded", "latest")]
    [InlineData(":1.2", "encoded", ":1.2")]
    [InlineData("web:", "encoded", "web:")]
    public void JFrogDiscoveryData_SplitsTheReferenceAtItsLastColon(string reference, string imageName, string tag)
    {
        // The repository is named "encoded" so that a fallback to the id's name can be told apart
        // from a name split out of the reference.
        var id = JFrogRepositoryMapper.ToJFrogRepository("encoded", "docker-local", "connection").Id;

        var data = JFrogDiscoveryData.FromRequestDiscoveryStartEvent(Scan(id, reference), new DiscoveryInformation());

        Assert.Equal((imageName, tag), (data.ImageName, data.Tag));
    }

    [Fact]
    public void DiscoveryData_WithoutRepositoryIdOrReference_ThrowsNamingTheScan()
    {
        var id = JFrogRepositoryMapper.ToJFrogRepository("web", "docker-local", "connection").Id;
        // Each read lacks either the repository id or the reference, for both providers, and each
        // must fail with a message naming the scan.
        Action[] reads =
        [
            () => JFrogDiscoveryData.FromRequestDiscoveryStartEvent(Scan(null, "1.0"), new DiscoveryInformation()),
            () => JFrogDiscoveryData.FromRequestDiscoveryStartEvent(Scan(id, null), new DiscoveryInformation()),
            () => QuayDiscoveryData.FromRequestDiscoveryStartEvent(Scan(null, "1.0"), new DiscoveryInformation()),
            () => QuayDiscoveryData.FromRequestDiscoveryStartEvent(Scan(id, null), new DiscoveryInformation()),
        ];

        foreach (var read in reads)
        {
            Assert.Contains(ScanId.ToString(), Assert.Throws<DiscoveryException>(read).Message);
        }
    }

    [Fact]
    public void JFrogWorkspaces_AreReadFromArtifactorysRepositoryList()
    {
        // One entry of a repository list in the shape Artifactory returns it.
        const string json = """[{"key":"docker-local","type":"LOCAL","url":"https://jfrog.example/artifactory/docker-local","packageType":"Docker"}]""";

        var workspace = Assert.Single(JsonSerializer.Deserialize<List<JFrogWorkspaceDto>>(json)!).ToJFrogWorkspaceInfo();

        // Name, Type, Url and PackageType are copied from key, type, url and packageType, while Id
        // is a fixed string distinct from the key.
        Assert.Equal(("ZG9ja2VyLWxvY2Fs", "docker-local", "LOCAL", "https://jfrog.example/artifactory/docker-local", "Docker"),
            (workspace.Id, workspace.Name, workspace.Type, workspace.Url, workspace.PackageType));
    }

    [Fact]
    public void QuayRepositories_AreReadFromQuaysListAndBackFromAScan()
    {
        // is_public is inverted into Private, so web maps to Private false and api to Private
        // true. The next_page value plays no part in the mapping.
        const string json = """{"repositories":[{"namespace":"team","name":"web","is_public":true},{"namespace":"team","name":"api","is_public":false}],"next_page":"abc"}""";

        var repositories = JsonSerializer.Deserialize<QuayRepositoriesDto>(json)!.ToQuayRepositories("connection");
        // Index 1 is the api repository, and its image name is read back as namespace and name
        // joined by a slash.
        var data = QuayDiscoveryData.FromRequestDiscoveryStartEvent(Scan(repositories[1].Id, "1.0"), new DiscoveryInformation());

        Assert.Equal([("team", "web", false), ("team", "api", true)], repositories.Select(r => (r.Namespace, r.Name, r.Private)));
        Assert.Equal(("team/api", "1.0"), (data.ImageName, data.Tag));
        // A listing without a repositories array maps to an empty list instead of failing.
        Assert.Empty(JsonSerializer.Deserialize<QuayRepositoriesDto>("""{"next_page":null}""")!.ToQuayRepositories("connection"));
    }

    [Fact]
    public void CredentialsMessages_CarryTheirTypeAndSecretAndReadBack()
    {
        // Both messages are typed as their base types, so serialization and the round trip below
        // go through the base types.
        JFrogCredentialsMessage jfrog = new JFrogAccessTokenTypeCredentialsMessage("jfrog.example", new JFrogAccessTokenSecret("access"), "team");
        QuayCredentialsMessage quay = new QuayRobotTypeCredentialsMessage("quay.example", new QuayRobotSecret("application", "robot"));

        var jfrogJson = JsonNode.Parse(JsonSerializer.Serialize(jfrog))!;
        var quayJson = JsonNode.Parse(JsonSerializer.Serialize(quay))!;

        // The secret is written as a JSON string that holds nested JSON, which is why it is cast
        // to string and compared as text.
        Assert.Equal(0, (int)jfrogJson["CredentialsType"]!);
        Assert.Equal("""{"AccessToken":"access"}""", (string)jfrogJson["Secret"]!);
        Assert.Equal(0, (int)quayJson["CredentialsType"]!);
        Assert.Equal("""{"ApplicationToken":"application","RobotToken":"robot"}""", (string)quayJson["Secret"]!);
        Assert.Equal(jfrog, JsonSerializer.Deserialize<JFrogCredentialsMessage>(jfrogJson.ToJsonString()));
        Assert.Equal(quay, JsonSerializer.Deserialize<QuayCredentialsMessage>(quayJson.ToJsonString()));
    }

    [Fact]
    public void CredentialsMessages_ThrowWithoutSecret_AndChangeOnlyCopies()
    {
        var jfrog = new JFrogAccessTokenTypeCredentialsMessage("jfrog.example", new JFrogAccessTokenSecret("access"), "team");
        var quay = new QuayRobotTypeCredentialsMessage("quay.example", new QuayRobotSecret("application", "robot"));

        // The copy made by with accepts a null secret. The exception comes only when a token
        // property is read.
        Assert.Throws<InvalidCredentialsPayloadException>(() => (jfrog with { Secret = null! }).AccessToken);
        Assert.Throws<InvalidCredentialsPayloadException>(() => (quay with { Secret = null! }).ApplicationToken);
        Assert.Throws<InvalidCredentialsPayloadException>(() => (quay with { Secret = null! }).RobotToken);
        // ChangeFilterValue and ChangeDomain return changed copies and leave the original's value
        // as it was, here "team" and "quay.example".
        Assert.Equal(("other", "team"), (jfrog.ChangeFilterValue("other").FilterValue, jfrog.FilterValue));
        Assert.Equal(("quay.other", "quay.example"), (quay.ChangeDomain("quay.other").Domain, quay.Domain));
    }

    [Fact]
    public void JFrogPushedWebhook_IsReadFromArtifactorysPayload()
    {
        // The workspace, image name, tag and path sit in the nested data object, with the
        // workspace taken from repo_key.
        const string json = """
            {"domain":"docker","event_type":"pushed","data":{"repo_key":"docker-local","event_type":"pushed",
             "path":"library/ubuntu/latest/list.manifest.json","name":"list.manifest.json","sha256":"abc","size":1,
             "image_name":"library/ubuntu","tag":"latest","platforms":[]}}
            """;

        var pushed = JsonSerializer.Deserialize<JFrogContainerPushedWebhookEvent>(json)!;
        // A payload without a data object still parses, and its workspace is null.
        var empty = JsonSerializer.Deserialize<JFrogContainerPushedWebhookEvent>("""{"event_type":"pushed"}""")!;

        Assert.Equal(("pushed", "docker-local", "library/ubuntu", "latest", "library/ubuntu/latest/list.manifest.json"),
            (pushed.EventType, pushed.Workspace, pushed.ImageName, pushed.Tag, pushed.Path));
        Assert.Null(empty.Workspace);
    }
}
