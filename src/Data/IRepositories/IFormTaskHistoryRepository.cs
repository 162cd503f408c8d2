/*
 * Repository type for Entities.FormTaskHistory; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IFormTaskHistoryRepository : IAuditedRepository<Entities.FormTaskHistory>
    {
    }
}
