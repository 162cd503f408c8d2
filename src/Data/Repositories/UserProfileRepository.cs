/*
 * Binds UserProfile to AuditedRepository and IUserProfileRepository; the constructor only passes
 * on the connection.
 */
using MitaDex.Data.IRepositories;

using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class UserProfileRepository : AuditedRepository<Entities.UserProfile>, IUserProfileRepository
    {
        public UserProfileRepository(SQLiteAsyncConnection database) : base(database)
        {

        }
    }
}
