/*
 * Exposes FormScheduleRecurrency rows through IFormScheduleRecurrencyRepository on
 * AuditedRepository; the constructor only hands the shared connection to the base.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class FormScheduleRecurrencyRepository : AuditedRepository<FormScheduleRecurrency>, IFormScheduleRecurrencyRepository
    {
        public FormScheduleRecurrencyRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
