/*
 * Repository type for Entities.TaskType; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface ITaskTypeRepository : IAuditedRepository<Entities.TaskType>
    {
    }
}
