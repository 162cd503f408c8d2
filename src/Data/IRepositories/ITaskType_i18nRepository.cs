/*
 * Repository type for Entities.TaskType_i18n, built on IRepository, not IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface ITaskType_i18nRepository : IRepository<Entities.TaskType_i18n>
    {
    }
}
