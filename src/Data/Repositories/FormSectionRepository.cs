/*
 * Exposes FormSection rows through IFormSectionRepository by deriving from AuditedRepository and
 * forwarding the shared connection.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class FormSectionRepository : AuditedRepository<FormSection>, IFormSectionRepository
    {
        public FormSectionRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
