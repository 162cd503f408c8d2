/*
 * Exposes ListTree rows through IListTreeRepository by deriving from AuditedRepository and
 * forwarding the shared connection.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class ListTreeRepository : AuditedRepository<ListTree>, IListTreeRepository
    {
        public ListTreeRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
