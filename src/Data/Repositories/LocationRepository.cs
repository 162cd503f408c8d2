/*
 * Exposes Location rows through ILocationRepository by deriving from AuditedRepository and
 * forwarding the shared connection.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class LocationRepository : AuditedRepository<Location>, ILocationRepository
    {
        public LocationRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
