using System.Collections.Immutable;
using System.Linq;
using Mddso.Common.Helpers;

namespace Jalridex.Mddso.Containers.Models.JFrog;

/// <summary>
///     https://jfrog.com/help/r/jfrog-rest-apis/access-control-authorization?source=post_page-----dbf557af2426--------------------------------#getauthorizedfoldersbypermission
/// </summary>
[Serializable]
public sealed record RawJFrogRepositories
{
    public List<string>? Repositories { get; init; }

    /// <summary>
    ///     Additional metadata present in the response sent by the JFrog API when the results are paginated. This is sent as
    ///     a list of header values under the Link key.
    /// </summary>
    public IEnumerable<string>? HeaderLinks { get; init; }
}

/// <summary>
/// Serialized JSON of this class is embedded in generated repository IDs. JFrogDiscoveryData
/// deserializes it back, so property names must stay in step on both sides.
/// </summary>
[Serializable]
public sealed class JFrogRepositoryId
{
    /// <summary>
    ///     This is empty in case of new JFrog Artifactory versions that do not need a web context. In old versions, it
    ///     contains context/webapp such as the prefix "artifactory/".
    /// </summary>
    public string Workspace { get; init; }

    public string ImageName { get; set; }

    public override string ToString()
    {
        return System.Text.Json.JsonSerializer.Serialize(this);
    }
}

public static class JFrogRepositoryMapper
{
    public static IEnumerable<JFrogRepository> ToJFrogRepositories(
        this RawJFrogRepositories repositories,
        string workspace,
        string connectionName
    )
    {
        // One instance is reused for every name. ImageName is set right before ToString inside the
        // lambda, so each Id holds its own name.
        var repositoryId = new JFrogRepositoryId { Workspace = workspace, ImageName = "" };
        // A null or empty list yields an empty sequence. The Select is lazy, so Ids are built on
        // each enumeration.
        return repositories.Repositories != null && repositories.Repositories.Count != 0
            ? repositories.Repositories.Select(name =>
            {
                repositoryId.ImageName = name;
                return new JFrogRepository
                {
                    Id = MetadataHelper.GenerateRepositoryId(connectionName, repositoryId.ToString()),
                    Name = name,
                    Private = true,
                    Workspace = workspace,
                };
            })
            : [];
    }

    public static JFrogRepository ToJFrogRepository(string repositoryName, string workspace, string connectionName)
    {
        var repositoryId = new JFrogRepositoryId { Workspace = workspace, ImageName = repositoryName };
        return new JFrogRepository
        {
            Id = MetadataHelper.GenerateRepositoryId(connectionName, repositoryId.ToString()),
            Name = repositoryName,
            Private = true,
            Workspace = workspace,
        };
    }
}
