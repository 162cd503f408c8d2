/*
 * Binds the generic Repository to FormQuestion_i18n rows, adding no members; all behaviour is
 * inherited from the base.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class FormQuestion_i18nRepository : Repository<FormQuestion_i18n>, IFormQuestion_i18nRepository
    {
        public FormQuestion_i18nRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
