/*
 * One page of JFrog repositories, plus a flag telling whether a further page follows.
 */
namespace Jalridex.Mddso.Containers.Models.JFrog;

[Serializable]
public sealed class JFrogPage
{
    public required List<JFrogRepository> Repositories { get; init; }
    public required bool HasNextPage { get; init; }
}
