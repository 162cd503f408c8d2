/*
 * Binds Topic_i18n to the plain Repository base and ITopic_i18nRepository, with no members of its
 * own.
 */
using MitaDex.Data.IRepositories;

using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class Topic_i18nRepository : Repository<Entities.Topic_i18n>, ITopic_i18nRepository
    {
        public Topic_i18nRepository(SQLiteAsyncConnection database) : base(database)
        {

        }
    }
}
