/*
 * Exposes QuestionType rows through IQuestionTypeRepository by deriving from AuditedRepository and
 * forwarding the shared connection.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class QuestionTypeRepository : AuditedRepository<QuestionType>, IQuestionTypeRepository
    {
        public QuestionTypeRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
