/*
 * Declares an empty serializable message class that has no members of its own.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using Mddso.Common.Models;

namespace Jalridex.Mddso.Containers.Models;

/// <summary>
/// With no fields, a serialized instance carries no data.
/// </summary>
[Serializable]
public class SourceMessage
{
}
