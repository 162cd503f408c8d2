/*
 * Provides generic data access for one entity type over a connection passed in from outside.
 * Queries, counts, inserts, updates and deletes map almost one to one onto sqlite-net calls, while
 * the WithChildren variants go through SQLiteNetExtensionsAsync to load or save related rows as
 * well. The _i18n repositories in this document derive from it and only forward the connection.
 */
using MitaDex.Data.IRepositories;
using SQLite;
using SQLiteNetExtensionsAsync.Extensions;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace MitaDex.Data.Repositories
{
    /// <summary>
    /// The new() constraint is needed because sqlite-net creates a TEntity for each result row.
    /// </summary>
    internal class Repository<TEntity> : IRepository<TEntity> where TEntity : class, new()
    {
        #region Fields

        /// <summary>
        /// Received from the caller and never closed here; its lifetime belongs to whoever created
        /// it.
        /// </summary>
        protected readonly SQLiteAsyncConnection _database;

        #endregion Fields

        #region Constructor

        public Repository(SQLiteAsyncConnection database)
        {
            _database = database;
        }

        #endregion Constructor

        #region Queries

        /// <summary>
        /// Returns a query that has not run yet; nothing is read until a terminal call such as
        /// ToListAsync or CountAsync.
        /// </summary>
        public AsyncTableQuery<TEntity> AsQueryable() => _database.Table<TEntity>();

        /// <summary>
        /// A null predicate counts every row: on a table of 5 rows, CountAsync() gives 5 while
        /// CountAsync(x =&gt; false) gives 0.
        /// </summary>
        public Task<int> CountAsync(Expression<Func<TEntity, bool>> predicate = null)
        {
            return predicate != null ?
                _database.Table<TEntity>().CountAsync(predicate) :
                _database.Table<TEntity>().CountAsync();
        }

        /// <summary>
        /// Matches the row by the entity's primary key and returns how many rows were removed,
        /// which is 0 when none matched.
        /// </summary>
        public Task<int> DeleteAsync(TEntity entity) => _database.DeleteAsync(entity);

        public Task DeleteAllAsync(List<TEntity> entities) => _database.DeleteAllAsync(entities);

        public Task<int> DeleteAllContentAsync() => _database.DeleteAllAsync<TEntity>();

        /// <summary>
        /// Looks the row up by primary key, so the entity's key must be a Guid; FindAsync returns
        /// null rather than throwing when no row matches.
        /// </summary>
        public Task<TEntity> GetAsync(Guid guid) => _database.FindAsync<TEntity>(guid);

        /// <summary>
        /// Loads the row by primary key and then fills its relationship properties; the recursive
        /// flag is passed through to the library as it is.
        /// </summary>
        public Task<TEntity> GetWithChildrenAsync(Guid guid, bool recursive = false) => _database.GetWithChildrenAsync<TEntity>(guid, recursive);

        public Task<TEntity> GetAsync<TValue>(Expression<Func<TEntity, bool>> predicate) => _database.FindAsync<TEntity>(predicate);

        public Task<List<TEntity>> GetAllWithChildrenAsync(Expression<Func<TEntity, bool>> predicate = null, bool recursive = false) => _database.GetAllWithChildrenAsync<TEntity>(predicate, recursive);

        /// <summary>
        /// Follows the same null rule as CountAsync: with no predicate it returns the whole table,
        /// otherwise only the rows that match, filtered in SQL.
        /// </summary>
        public Task<List<TEntity>> GetAllAsync(Expression<Func<TEntity, bool>> predicate = null)
        {
            return predicate != null ?
                _database.Table<TEntity>().Where(predicate).ToListAsync() :
                _database.Table<TEntity>().ToListAsync();
        }

        #endregion Queries

        #region Persistence Commands

        /// <summary>
        /// Returns the number of rows added; a duplicate primary key makes SQLite reject the insert
        /// with a constraint error.
        /// </summary>
        public Task<int> InsertAsync(TEntity entity)
        {
            return _database.InsertAsync(entity);
        }

        public Task<int> InsertAllAsync(List<TEntity> entities)
        {
            return _database.InsertAllAsync(entities);
        }

        public Task InsertWithChildrenAsync(TEntity entity, bool recursive = false)
        {
            return _database.InsertWithChildrenAsync(entity, recursive);
        }

        public Task InsertAllWithChildrenAsync(List<TEntity> entities, bool recursive = false)
        {
            return _database.InsertAllWithChildrenAsync(entities, recursive);
        }

        /// <summary>
        /// Finds the row by primary key and returns 0 when no row has that key.
        /// </summary>
        public Task<int> UpdateAsync(TEntity entity)
        {
            return _database.UpdateAsync(entity);
        }

        public Task<int> UpdateAllAsync(List<TEntity> entities)
        {
            return _database.UpdateAllAsync(entities);
        }

        public Task UpdateWithChildrenAsync(TEntity entity)
        {
            return _database.UpdateWithChildrenAsync(entity);
        }
        #endregion Persistence Commands
    }
}
