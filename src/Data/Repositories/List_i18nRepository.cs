/*
 * Binds the generic Repository to List_i18n rows; every query and write is inherited from it.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class List_i18nRepository : Repository<List_i18n>, IList_i18nRepository
    {
        public List_i18nRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
