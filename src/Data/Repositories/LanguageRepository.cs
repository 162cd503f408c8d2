/*
 * Exposes Language rows through ILanguageRepository by deriving from AuditedRepository and
 * forwarding the shared connection.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class LanguageRepository : AuditedRepository<Language>, ILanguageRepository
    {
        public LanguageRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
