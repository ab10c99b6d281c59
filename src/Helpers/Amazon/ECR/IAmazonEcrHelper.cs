/*
 * Declares ECR helpers that resolve a registry id for public or private repositories and read a
 * repository's name or privacy from its ARN.
 */
using Jalridex.Mddso.Containers.Models.Amazon;

namespace Jalridex.Mddso.Containers.Helpers.Amazon.ECR;

public interface IAmazonEcrHelper
{
    Task<string> GetRegistryId(AmazonEcrAccessKeyCredentialsTypeCredentialsMessage credentials, bool isPrivateRepo, CancellationToken cancellationToken);
    string GetRepoNameFromAmazonArn(string repoArn);
    bool IsPrivateRepo(string repoArn);
}
