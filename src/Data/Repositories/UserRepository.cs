/*
 * Binds User to AuditedRepository and IUserRepository; every operation is inherited from the base.
 */
using MitaDex.Data.IRepositories;

using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class UserRepository : AuditedRepository<Entities.User>, IUserRepository
    {
        public UserRepository(SQLiteAsyncConnection database) : base(database)
        {

        }
    }
}
