/*
 * Binds the Task entity to AuditedRepository and ITaskRepository, adding nothing beyond passing on
 * the connection.
 */
using System.Threading.Tasks;

using MitaDex.Data.IRepositories;

using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class TaskRepository : AuditedRepository<Entities.Task>, ITaskRepository
    {
        public TaskRepository(SQLiteAsyncConnection database) : base(database)
        {

        }
    }
}
