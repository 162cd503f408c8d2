/*
 * Exposes ListItem rows through IListItemRepository by deriving from AuditedRepository and
 * forwarding the shared connection.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class ListItemRepository : AuditedRepository<ListItem>, IListItemRepository
    {
        public ListItemRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
