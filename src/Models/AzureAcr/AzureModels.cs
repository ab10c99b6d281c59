/*
 * Declares two empty classes that have no members or behavior.
 */
namespace Jalridex.Mddso.Containers.Models.AzureAcr;

public class AzurePage { }

public class AzureRepository { }
