/*
 * Binds TaskType_i18n to the non-audited Repository base and ITaskType_i18nRepository, adding no
 * members.
 */
using MitaDex.Data.IRepositories;

using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class TaskType_i18nRepository : Repository<Entities.TaskType_i18n>, ITaskType_i18nRepository
    {
        public TaskType_i18nRepository(SQLiteAsyncConnection database) : base(database)
        {

        }
    }
}
