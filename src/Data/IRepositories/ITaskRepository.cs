/*
 * Repository type for Entities.Task, not System.Threading.Tasks.Task; adds nothing to
 * IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface ITaskRepository : IAuditedRepository<Entities.Task>
    {
    }
}
