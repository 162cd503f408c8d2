/*
 * Repository type for Entities.QuestionType_i18n, built on IRepository, not IAuditedRepository.
 */
namespace MitaDex.Data.IRepositories
{
    public interface IQuestionType_i18nRepository : IRepository<Entities.QuestionType_i18n>
    {
    }
}
