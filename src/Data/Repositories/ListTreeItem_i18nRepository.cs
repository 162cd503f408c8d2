/*
 * Binds the generic Repository to ListTreeItem_i18n rows, adding no members; all behaviour is
 * inherited from the base.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class ListTreeItem_i18nRepository : Repository<ListTreeItem_i18n>, IListTreeItem_i18nRepository
    {
        public ListTreeItem_i18nRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
