/*
 * Tells public ECR repositories apart from private ones.
 */
namespace Jalridex.Mddso.Containers.Models.Amazon;

public enum AmazonEcrRepositoryType
{
    Public,
    Private,
}
