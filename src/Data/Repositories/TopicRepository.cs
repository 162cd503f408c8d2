/*
 * Binds Topic to AuditedRepository and ITopicRepository; all data access is inherited.
 */
using MitaDex.Data.IRepositories;

using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class TopicRepository : AuditedRepository<Entities.Topic>, ITopicRepository
    {
        public TopicRepository(SQLiteAsyncConnection database) : base(database)
        {

        }
    }
}
