/*
 * The same asynchronous SQLite repository contract as IAuditedRepository, but for any class with a
 * parameterless constructor and without the audit constraint. It therefore has no lookup by string
 * id and no latest insert or update date queries. The new() constraint is what sqlite-net's
 * AsyncTableQuery requires to create instances from rows.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

using SQLite;
using SQLiteNetExtensionsAsync.Extensions;


namespace MitaDex.Data.IRepositories
{

    public interface IRepository<TEntity> where TEntity : class, new()
    {

        AsyncTableQuery<TEntity> AsQueryable();

        Task<int> CountAsync(Expression<Func<TEntity, bool>> predicate = null);

        Task<int> DeleteAsync(TEntity entity);

        Task DeleteAllAsync(List<TEntity> entities);

        Task<int> DeleteAllContentAsync();



        /// <summary>
        /// Entities are looked up only by Guid here, and string-keyed lookup exists only on the
        /// audited contract.
        /// </summary>
        Task<TEntity> GetAsync(System.Guid guid);

        Task<TEntity> GetAsync<TValue>(Expression<Func<TEntity, bool>> predicate = null);

        Task<List<TEntity>> GetAllAsync(Expression<Func<TEntity, bool>> predicate = null);

        Task<TEntity> GetWithChildrenAsync(System.Guid guid, bool recursive = false);

        Task<List<TEntity>> GetAllWithChildrenAsync(Expression<Func<TEntity, bool>> predicate = null, bool recursive = false);

        Task<int> InsertAsync(TEntity entity);

        /// <summary>
        /// The WithChildren writes rely on SQLite-Net Extensions relationship attributes to also
        /// store related rows.
        /// </summary>
        Task InsertWithChildrenAsync(TEntity entity, bool recursive = false);

        Task<int> InsertAllAsync(List<TEntity> entities);

        Task InsertAllWithChildrenAsync(List<TEntity> entities, bool recursive = false);

        Task<int> UpdateAsync(TEntity entity);

        Task UpdateWithChildrenAsync(TEntity entity);

        Task<int> UpdateAllAsync(List<TEntity> entities);
    }
}
