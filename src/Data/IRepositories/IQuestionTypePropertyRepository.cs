/*
 * Repository type for Entities.QuestionTypeProperty; it adds nothing to IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IQuestionTypePropertyRepository : IAuditedRepository<Entities.QuestionTypeProperty>
    {
    }
}
