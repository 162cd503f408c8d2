/*
 * Exposes Role rows through IRoleRepository by deriving from AuditedRepository and forwarding the
 * shared connection.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class RoleRepository : AuditedRepository<Role>, IRoleRepository
    {
        public RoleRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
