/*
 * Binds Role_i18n to the generic Repository base and IRole_i18nRepository; all behavior is
 * inherited.
 */
using MitaDex.Data.IRepositories;

using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class Role_i18nRepository : Repository<Entities.Role_i18n>, IRole_i18nRepository
    {
        public Role_i18nRepository(SQLiteAsyncConnection database) : base(database)
        {

        }
    }
}
