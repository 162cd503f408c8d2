/*
 * Exposes RoleFeatureAction rows through IRoleFeatureActionRepository on AuditedRepository, its
 * constructor only passing the shared connection along.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class RoleFeatureActionRepository : AuditedRepository<RoleFeatureAction>, IRoleFeatureActionRepository
    {
        public RoleFeatureActionRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
