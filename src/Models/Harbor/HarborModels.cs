/*
 * Declares two empty classes that have no members or behavior.
 */
namespace Jalridex.Mddso.Containers.Models.Harbor;

public class HarborRepository { }

public class HarborCredentialsMessage { }
