/*
 * Binds TenantFeature to AuditedRepository and ITenantFeatureRepository; the constructor only
 * hands the connection to the base.
 */
using MitaDex.Data.IRepositories;

using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class TenantFeatureRepository : AuditedRepository<Entities.TenantFeature>, ITenantFeatureRepository
    {
        public TenantFeatureRepository(SQLiteAsyncConnection database) : base(database)
        {

        }
    }
}
