/*
 * Repository type for Entities.QuestionType; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IQuestionTypeRepository : IAuditedRepository<Entities.QuestionType>
    {
    }
}
