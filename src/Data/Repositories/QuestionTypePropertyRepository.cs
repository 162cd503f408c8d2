/*
 * Exposes QuestionTypeProperty rows through IQuestionTypePropertyRepository on AuditedRepository;
 * the constructor only hands the shared connection to the base.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class QuestionTypePropertyRepository : AuditedRepository<QuestionTypeProperty>, IQuestionTypePropertyRepository
    {
        public QuestionTypePropertyRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
