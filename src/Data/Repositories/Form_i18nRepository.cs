/*
 * Binds the generic Repository to Form_i18n rows; every query and write is inherited from it.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;

namespace MitaDex.Data.Repositories
{
    internal class Form_i18nRepository : Repository<Form_i18n>, IForm_i18nRepository
    {
        public Form_i18nRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
