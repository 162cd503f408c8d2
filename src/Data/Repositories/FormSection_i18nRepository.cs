/*
 * Binds the generic Repository to FormSection_i18n rows, adding no members; queries and writes are
 * inherited unchanged.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class FormSection_i18nRepository : Repository<FormSection_i18n>, IFormSection_i18nRepository
    {
        public FormSection_i18nRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
