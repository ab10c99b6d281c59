/*
 * JFrog webhook event for a pushed container image. The payload is read from "data", and the
 * overrides expose its repo key as Workspace along with its image name, tag and path. EventType is
 * always "pushed".
 */
using System.Text.Json.Serialization;

namespace Jalridex.Mddso.Containers.Models.JFrog.Webhooks;

// Props docs: https://jfrog.com/help/r/jfrog-integrations-documentation/webhook-event-payload-template-reference
// Lifecycle docs: https://jfrog.com/help/r/jfrog-integrations-documentation/docker-webhooks

public record JFrogContainerPushedWebhookEvent(JFrogContainerPushedData Data) : JFrogContainerWebhookEvent
{
    /// <summary>
    /// The parameterless constructor gives Data an empty payload object. An instance built this way
    /// therefore has a non-null Data for the overrides to read from.
    /// </summary>
    public JFrogContainerPushedWebhookEvent()
        : this(new JFrogContainerPushedData()) { }

    [JsonPropertyName("data")]
    public JFrogContainerPushedData Data { get; init; } = Data;

    public override string EventType => "pushed";

    public override string Workspace => Data.RepoKey;

    public override string ImageName => Data.ImageName;

    public override string Tag => Data.Tag;

    public override string Path => Data.Path;
}
