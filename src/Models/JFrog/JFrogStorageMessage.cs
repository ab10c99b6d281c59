/*
 * JFrog subtype of StorageMessage that adds no members of its own.
 */
using Mddso.Common.Events.Discovery;

namespace Jalridex.Mddso.Containers.Models.JFrog;

internal class JFrogStorageMessage : StorageMessage { }
