/*
 * Binds the generic Repository to Location_i18n rows; every query and write is inherited unchanged
 * from it.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class Location_i18nRepository : Repository<Location_i18n>, ILocation_i18nRepository
    {
        public Location_i18nRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
