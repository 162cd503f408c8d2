/*
 * Exposes ListTreeItem rows through IListTreeItemRepository by deriving from AuditedRepository and
 * forwarding the shared connection.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class ListTreeItemRepository : AuditedRepository<ListTreeItem>, IListTreeItemRepository
    {
        public ListTreeItemRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
