/*
 * Binds UserProfileTopic to AuditedRepository and IUserProfileTopicRepository; all data access
 * comes from the base class.
 */
using MitaDex.Data.IRepositories;

using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class UserProfileTopicRepository : AuditedRepository<Entities.UserProfileTopic>, IUserProfileTopicRepository
    {
        public UserProfileTopicRepository(SQLiteAsyncConnection database) : base(database)
        {

        }
    }
}
