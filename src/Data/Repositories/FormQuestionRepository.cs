/*
 * Exposes FormQuestion rows through IFormQuestionRepository on AuditedRepository, with the
 * constructor only forwarding the shared connection.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class FormQuestionRepository : AuditedRepository<FormQuestion>, IFormQuestionRepository
    {
        public FormQuestionRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
