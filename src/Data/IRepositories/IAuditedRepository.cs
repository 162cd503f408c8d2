/*
 * Asynchronous SQLite data-access contract for entities that implement IAuditedEntity. It covers
 * query building, counts, single and bulk inserts, updates and deletes. The WithChildren variants
 * from SQLite-Net Extensions also read or write related records. Compared with IRepository, it
 * adds lookup by string id and queries for the latest insert and update dates. The new()
 * constraint lets the SQLite library create entity instances when it reads rows.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

using SQLite;
using SQLiteNetExtensionsAsync.Extensions;


namespace MitaDex.Data.IRepositories
{

    public interface IAuditedRepository<TEntity> where TEntity : class, IAuditedEntity, new()
    {

        /// <summary>
        /// Returns an AsyncTableQuery, so callers can add Where or OrderBy clauses before the query
        /// runs against the table.
        /// </summary>
        AsyncTableQuery<TEntity> AsQueryable();

        Task<int> CountAsync(Expression<Func<TEntity, bool>> predicate = null);

        Task<int> DeleteAsync(TEntity entity);

        Task DeleteAllAsync(List<TEntity> entities);

        Task<int> DeleteAllContentAsync();



        Task<TEntity> GetAsync(System.Guid guid);

        Task<TEntity> GetAsync(string id);

        Task<TEntity> GetAsync<TValue>(Expression<Func<TEntity, bool>> predicate = null);

        Task<List<TEntity>> GetAllAsync(Expression<Func<TEntity, bool>> predicate = null);

        /// <summary>
        /// The recursive flag is passed to the extensions' cascade handling, and with false only
        /// the direct relationships are loaded.
        /// </summary>
        Task<TEntity> GetWithChildrenAsync(System.Guid guid, bool recursive = false);

        Task<List<TEntity>> GetAllWithChildrenAsync(Expression<Func<TEntity, bool>> predicate = null, bool recursive = false);

        /// <summary>
        /// The result is nullable, so callers must handle null before comparing dates.
        /// </summary>
        Task<DateTimeOffset?> GetLastInsertedDate();

        Task<DateTimeOffset?> GetLastUpdatedDate();

        Task<int> InsertAsync(TEntity entity);

        Task InsertWithChildrenAsync(TEntity entity, bool recursive = false);

        Task<int> InsertAllAsync(List<TEntity> entities);

        Task InsertAllWithChildrenAsync(List<TEntity> entities, bool recursive = false);

        Task<int> UpdateAsync(TEntity entity);

        Task UpdateWithChildrenAsync(TEntity entity);

        Task<int> UpdateAllAsync(List<TEntity> entities);
    }
}
