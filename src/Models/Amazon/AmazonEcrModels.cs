/*
 * Declares three empty classes that have no members or behavior.
 */
namespace Jalridex.Mddso.Containers.Models.Amazon;

public class AmazonEcrAccessKeyCredentialsTypeCredentialsMessage { }

public class AmazonEcrRepository { }

public class AmazonEcrValidatedRepositoryPage { }
