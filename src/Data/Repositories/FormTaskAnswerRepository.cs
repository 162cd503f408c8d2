/*
 * Exposes FormTaskAnswer rows through IFormTaskAnswerRepository on AuditedRepository, its
 * constructor only passing the shared connection along.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class FormTaskAnswerRepository : AuditedRepository<FormTaskAnswer>, IFormTaskAnswerRepository
    {
        public FormTaskAnswerRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
