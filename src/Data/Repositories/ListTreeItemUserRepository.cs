/*
 * Exposes ListTreeItemUser rows through IListTreeItemUserRepository on AuditedRepository, its
 * constructor only forwarding the shared connection.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class ListTreeItemUserRepository : AuditedRepository<ListTreeItemUser>, IListTreeItemUserRepository
    {
        public ListTreeItemUserRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
