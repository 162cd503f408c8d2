/*
 * Exposes FormBookmark rows through IFormBookmarkRepository by deriving from AuditedRepository and
 * passing on the shared connection.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class FormBookmarkRepository : AuditedRepository<FormBookmark>, IFormBookmarkRepository
    {
        public FormBookmarkRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
