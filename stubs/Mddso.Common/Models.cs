// Replacement of the maker's common library (Mddso.Common.Models and .Pagination), written from this project's callers.
namespace Mddso.Common.Models
{
    public enum ProtocolType
    {
        JFrog,
        Azure,
        Quay,
        Amazon,
        DockerHub,
        Harbor,
    }

    public class ConnectionContext<T> { }
}

namespace Mddso.Common.Models.Pagination
{
    public class Pagination
    {
        /// <summary>1-based page number.</summary>
        public int? Page { get; init; }
        public int? PageSize { get; init; }
    }

    public class PrioritizedRepositories { }

    public class ValidationResult<T> { }

    public class PaginationProps { }
}
