/*
 * An empty interface that declares no members for implementers.
 */
namespace Jalridex.Mddso.Containers.Handlers;

public interface IStorageResourcesHandler { }
