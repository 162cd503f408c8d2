/*
 * Exposes FormTaskHistory rows through IFormTaskHistoryRepository on AuditedRepository, its
 * constructor only passing the shared connection along.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class FormTaskHistoryRepository : AuditedRepository<FormTaskHistory>, IFormTaskHistoryRepository
    {
        public FormTaskHistoryRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
