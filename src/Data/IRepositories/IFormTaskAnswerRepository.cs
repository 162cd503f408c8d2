/*
 * Repository type for Entities.FormTaskAnswer; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IFormTaskAnswerRepository : IAuditedRepository<Entities.FormTaskAnswer>
    {
    }
}
