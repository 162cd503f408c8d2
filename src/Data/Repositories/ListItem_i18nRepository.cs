/*
 * Binds the generic Repository to ListItem_i18n rows; every query and write is inherited
 * unchanged.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class ListItem_i18nRepository : Repository<ListItem_i18n>, IListItem_i18nRepository
    {
        public ListItem_i18nRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
