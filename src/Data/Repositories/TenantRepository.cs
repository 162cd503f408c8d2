/*
 * Binds Tenant to AuditedRepository and ITenantRepository; all data access is inherited.
 */
using MitaDex.Data.IRepositories;

using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class TenantRepository : AuditedRepository<Entities.Tenant>, ITenantRepository
    {
        public TenantRepository(SQLiteAsyncConnection database) : base(database)
        {

        }
    }
}
