/*
 * Gives Action_i18n entities the data access of the generic Repository base over a shared SQLite
 * connection, adding no members of its own.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;
using SQLiteNetExtensionsAsync.Extensions;

namespace MitaDex.Data.Repositories
{
    class Action_i18nRepository : Repository<Entities.Action_i18n>, IAction_i18nRepository
    {
        public Action_i18nRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
