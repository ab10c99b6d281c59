using System.Text.Json.Serialization;

namespace Jalridex.Mddso.Containers.Models.JFrog.Webhooks;

/// <summary>
/// Base of the Artifactory docker webhook events.
/// </summary>
public abstract record JFrogContainerWebhookEvent
{
    public abstract string EventType { get; }
    public abstract string Workspace { get; }
    public abstract string ImageName { get; }
    public abstract string Tag { get; }
    public abstract string Path { get; }
}

/// <summary>
/// The "data" object of a docker "pushed" payload.
/// </summary>
public record JFrogContainerPushedData
{
    [JsonPropertyName("repo_key")]
    public string RepoKey { get; init; }

    [JsonPropertyName("image_name")]
    public string ImageName { get; init; }

    [JsonPropertyName("tag")]
    public string Tag { get; init; }

    [JsonPropertyName("path")]
    public string Path { get; init; }
}
