/*
 * Repository type for Entities.FormQuestion; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IFormQuestionRepository : IAuditedRepository<Entities.FormQuestion>
    {
    }
}
