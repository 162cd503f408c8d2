/*
 * Binds the generic Repository to Feature_i18n rows; every query and write comes from the base
 * class.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class Feature_i18nRepository : Repository<Feature_i18n>, IFeature_i18nRepository
    {
        public Feature_i18nRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
