/*
 * Binds the generic Repository to QuestionType_i18n rows, adding no members; all behaviour is
 * inherited from the base.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class QuestionType_i18nRepository : Repository<QuestionType_i18n>, IQuestionType_i18nRepository
    {
        public QuestionType_i18nRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
