/*
 * Exposes Form rows through IFormRepository by deriving from AuditedRepository and forwarding the
 * shared connection.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class FormRepository : AuditedRepository<Form>, IFormRepository
    {
        public FormRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
