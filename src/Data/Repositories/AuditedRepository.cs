/*
 * Generic SQLite repository for entities that carry audit fields. Reads, counts and deletes go
 * straight to the shared async connection. Every insert and update method first stamps the entity
 * objects in memory with the current UTC time and AppSettingsHelper.UserId, then writes them.
 * Insert stamping also resets IsDeleted, while update stamping leaves the insert fields untouched.
 * Subclasses reach the same connection through the protected field.
 */
using MitaDex.Helpers;
using MitaDex.Data.IRepositories;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLiteNetExtensionsAsync.Extensions;
using System.Linq;

namespace MitaDex.Data.Repositories
{
    /// <summary>
    /// The new() constraint is needed by the sqlite-net generic calls such as Table and FindAsync,
    /// which build TEntity instances from rows.
    /// </summary>
    class AuditedRepository<TEntity> : IAuditedRepository<TEntity> where TEntity : class, IAuditedEntity, new()
    {
        #region Definitions

        /// <summary>
        /// Shared with subclasses; this class never opens or closes it, so the connection's
        /// lifetime belongs to whoever passed it in.
        /// </summary>
        protected readonly SQLiteAsyncConnection _database;

        #endregion

        public AuditedRepository(SQLiteAsyncConnection database)
        {
            _database = database;
        }

        #region Select methods

        public AsyncTableQuery<TEntity> AsQueryable() => _database.Table<TEntity>();

        /// <summary>
        /// A null predicate counts every row in the table; otherwise the expression is translated
        /// into a SQL WHERE clause.
        /// </summary>
        public Task<int> CountAsync(System.Linq.Expressions.Expression<Func<TEntity, bool>> predicate = null)
        {
            if (predicate != null)
                return _database.Table<TEntity>().CountAsync(predicate);
            else
                return _database.Table<TEntity>().CountAsync();
        }

        /// <summary>
        /// Removes the row by the entity's primary key as a physical delete; IsDeleted is neither
        /// consulted nor set.
        /// </summary>
        public Task<int> DeleteAsync(TEntity entity)
        {
            return _database.DeleteAsync(entity);
        }

        public Task DeleteAllAsync(List<TEntity> entities)
        {
            return _database.DeleteAllAsync(entities);
        }

        /// <summary>
        /// Empties the whole TEntity table and returns the number of rows removed.
        /// </summary>
        public Task<int> DeleteAllContentAsync()
        {
            return _database.DeleteAllAsync<TEntity>();
        }

        /// <summary>
        /// Both GetAsync overloads look up by primary key and yield null when no row matches,
        /// instead of throwing.
        /// </summary>
        public Task<TEntity> GetAsync(Guid guid)
        {
            return _database.FindAsync<TEntity>(guid);
        }

        public Task<TEntity> GetAsync(string id)
        {
            return _database.FindAsync<TEntity>(id);
        }

        /// <summary>
        /// Also loads the relationship properties through SQLiteNetExtensions; recursive loads the
        /// children's own relationships too.
        /// </summary>
        public Task<TEntity> GetWithChildrenAsync(Guid guid, bool recursive = false)
        {
            return _database.GetWithChildrenAsync<TEntity>(guid, recursive);
        }

        /// <summary>
        /// Returns the first row matching the predicate, or null if none does.
        /// </summary>
        public Task<TEntity> GetAsync<TValue>(System.Linq.Expressions.Expression<Func<TEntity, bool>> predicate)
        {
            return _database.FindAsync(predicate);
        }

        public Task<List<TEntity>> GetAllWithChildrenAsync(System.Linq.Expressions.Expression<Func<TEntity, bool>> predicate = null, bool recursive = false)
        {
            return _database.GetAllWithChildrenAsync(predicate, recursive);
        }

        /// <summary>
        /// A null predicate returns the whole table.
        /// </summary>
        public Task<List<TEntity>> GetAllAsync(System.Linq.Expressions.Expression<Func<TEntity, bool>> predicate = null)
        {
            if (predicate != null)
                return _database.Table<TEntity>().Where(predicate).ToListAsync();
            else
                return _database.Table<TEntity>().ToListAsync();
        }

        public Task<DateTimeOffset?> GetLastInsertedDate()
        {
            // The table name is built from the class name, matching the sqlite-net default
            // mapping. MAX over an empty table gives NULL, hence the nullable result.
            string strQuery = "SELECT MAX(InsertDate) FROM [" + typeof(TEntity).Name + "]";

            return _database.ExecuteScalarAsync<DateTimeOffset?>(strQuery);
        }

        public Task<DateTimeOffset?> GetLastUpdatedDate()
        {
            string strQuery = "SELECT MAX(UpdateDate) FROM [" + typeof(TEntity).Name + "]";

            return _database.ExecuteScalarAsync<DateTimeOffset?>(strQuery);
        }

        #endregion

        #region Insert methods

        /// <summary>
        /// The stamps are written onto the caller's own object before the insert, so the caller
        /// sees InsertDate and InsertUser afterwards.
        /// </summary>
        public Task<int> InsertAsync(TEntity entity)
        {
            SetInsertAudition(entity);

            return _database.InsertAsync(entity);
        }

        /// <summary>
        /// The true argument runs the whole batch in one transaction, so a failing row rolls back
        /// the rest.
        /// </summary>
        public Task<int> InsertAllAsync(List<TEntity> entities)
        {
            SetInsertAudition(null, entities);

            return _database.InsertAllAsync(entities, true);
        }

        /// <summary>
        /// Only the root entity is stamped; child objects saved with it keep whatever audit values
        /// they already hold.
        /// </summary>
        public Task InsertWithChildrenAsync(TEntity entity, bool recursive = false)
        {
            SetInsertAudition(entity);

            return _database.InsertWithChildrenAsync(entity, recursive);
        }

        public Task InsertAllWithChildrenAsync(List<TEntity> entities, bool recursive = false)
        {
            SetInsertAudition(null, entities);

            return _database.InsertAllWithChildrenAsync(entities, recursive);
        }

        #endregion

        #region Update methods

        /// <summary>
        /// InsertDate, InsertUser and IsDeleted are not touched here, so the row receives whatever
        /// values the passed object carries.
        /// </summary>
        public Task<int> UpdateAsync(TEntity entity)
        {
            SetUpdateAudition(entity);

            return _database.UpdateAsync(entity);
        }

        /// <summary>
        /// As with inserts, true wraps all updates in a single transaction.
        /// </summary>
        public Task<int> UpdateAllAsync(List<TEntity> entities)
        {
            SetUpdateAudition(null, entities);

            return _database.UpdateAllAsync(entities, true);
        }

        public Task UpdateWithChildrenAsync(TEntity entity)
        {
            SetUpdateAudition(entity);

            return _database.UpdateWithChildrenAsync(entity);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Either argument may be null, and both may be given. Each list entity reads
        /// DateTime.UtcNow separately, so a long list can carry slightly different UpdateDate
        /// values.
        /// </summary>
        private void SetUpdateAudition(TEntity? entity = null, List<TEntity>? entities = null)
        {
            if (entity != null)
            {
                entity.UpdateDate = DateTime.UtcNow;
                entity.UpdateUser = AppSettingsHelper.UserId;
            }

            if (entities != null)
                entities.ForEach(e =>
                {
                    e.UpdateDate = DateTime.UtcNow;
                    e.UpdateUser = AppSettingsHelper.UserId;
                });
        }

        /// <summary>
        /// IsDeleted is forced to false on every insert, whatever value the caller set.
        /// </summary>
        private void SetInsertAudition(TEntity? entity = null, List<TEntity>? entities = null)
        {
            if (entity != null)
            {
                entity.IsDeleted = false;
                entity.InsertDate = DateTime.UtcNow;
                entity.InsertUser = AppSettingsHelper.UserId;
            }

            if (entities != null)
                entities.ForEach(e =>
                {
                    e.IsDeleted = false;
                    e.InsertDate = DateTime.UtcNow;
                    e.InsertUser = AppSettingsHelper.UserId;
                });
        }

        #endregion
    }
}
