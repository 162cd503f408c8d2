/*
 * Binds TaskType to AuditedRepository and ITaskTypeRepository; every operation comes from the base
 * class.
 */
using MitaDex.Data.IRepositories;

using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class TaskTypeRepository : AuditedRepository<Entities.TaskType>, ITaskTypeRepository
    {
        public TaskTypeRepository(SQLiteAsyncConnection database) : base(database)
        {

        }
    }
}
