/*
 * Repository type for Entities.FormScheduleRecurrency; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IFormScheduleRecurrencyRepository : IAuditedRepository<Entities.FormScheduleRecurrency>
    {
    }
}
