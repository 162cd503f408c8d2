/*
 * Exposes List entity rows via AuditedRepository; the alias makes List name the entity type, not a
 * collection.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using SQLite;
using List = MitaDex.Data.Entities.List;

namespace MitaDex.Data.Repositories
{
    internal class ListRepository : AuditedRepository<List>, IListRepository
    {
        public ListRepository(SQLiteAsyncConnection database) : base(database)
        {
        }
    }
}
