/*
 * Repository type for Entities.Action; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IActionRepository : IAuditedRepository<Entities.Action>
    {
    }
}
