/*
 * Gives Feature rows the AuditedRepository behaviour through IFeatureRepository, forwarding only
 * the shared connection.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class FeatureRepository : AuditedRepository<Feature>, IFeatureRepository
    {
        public FeatureRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
