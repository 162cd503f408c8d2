/*
 * Binds the generic Repository to ListTree_i18n rows; every query and write is inherited unchanged
 * from it.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class ListTree_i18nRepository : Repository<ListTree_i18n>, IListTree_i18nRepository
    {
        public ListTree_i18nRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
