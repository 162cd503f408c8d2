// Stand-in for SQLiteNetExtensionsAsync (not served by any registry): the async extension methods
// the repositories call. Each reads or writes the rows, and the related rows that the relationship
// attributes name, through sqlite-net in one transaction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensionsAsync.Extensions
{
    public static class AsyncExtensions
    {
        /// <summary>Throws when no row has the key, as sqlite-net's Get does.</summary>
        public static async Task<T> GetWithChildrenAsync<T>(this SQLiteAsyncConnection connection, object pk, bool recursive = false) where T : new()
        {
            T item = default;
            await connection.RunInTransactionAsync(c =>
            {
                item = c.Get<T>(pk);
                LoadChildren(c, item, recursive, new Dictionary<(Type, object), object>());
            });
            return item;
        }

        public static async Task<List<T>> GetAllWithChildrenAsync<T>(this SQLiteAsyncConnection connection, Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new()
        {
            List<T> items = null;
            await connection.RunInTransactionAsync(c =>
            {
                items = (filter == null ? c.Table<T>() : c.Table<T>().Where(filter)).ToList();
                var loaded = new Dictionary<(Type, object), object>();
                items.ForEach(item => LoadChildren(c, item, recursive, loaded));
            });
            return items;
        }

        public static Task InsertWithChildrenAsync(this SQLiteAsyncConnection connection, object element, bool recursive = false)
            => connection.RunInTransactionAsync(c => Write(c, element, recursive, true));

        public static Task InsertAllWithChildrenAsync(this SQLiteAsyncConnection connection, IEnumerable elements, bool recursive = false)
            => connection.RunInTransactionAsync(c => { foreach (var element in elements) Write(c, element, recursive, true); });

        public static Task UpdateWithChildrenAsync(this SQLiteAsyncConnection connection, object element)
            => connection.RunInTransactionAsync(c => Write(c, element, false, false));

        /// <summary>Deletes the given rows by their primary keys.</summary>
        public static Task DeleteAllAsync(this SQLiteAsyncConnection connection, IEnumerable objects)
            => connection.RunInTransactionAsync(c => { foreach (var item in objects) c.Delete(item); });

        /// <summary>
        /// Fills every relationship of the item. With recursive, the related rows whose relation has
        /// CascadeRead are filled in turn; loaded holds the rows already filled, so cycles end.
        /// </summary>
        private static void LoadChildren(SQLiteConnection c, object item, bool recursive, Dictionary<(Type, object), object> loaded)
        {
            var type = item.GetType();
            var mapping = c.GetMapping(type);
            loaded[(type, mapping.PK.GetValue(item))] = item;

            foreach (var property in type.GetProperties())
            {
                var relation = property.GetCustomAttribute<RelationshipAttribute>();
                if (relation == null)
                    continue;
                bool cascade = recursive && relation.CascadeOperations.HasFlag(CascadeOperation.CascadeRead);

                if (relation is ManyToOneAttribute)
                {
                    var id = ForeignKey(type, property.PropertyType, property.Name)?.GetValue(item);
                    if (id != null)
                        property.SetValue(item, Related(c, c.Find(id, c.GetMapping(property.PropertyType)), cascade, loaded));
                    continue;
                }

                // Any relation other than ManyToOne is read as a list of children here, while the
                // library also reads OneToOne and ManyToMany relations in their own ways.
                var childType = property.PropertyType.GetGenericArguments()[0];
                var key = ForeignKey(childType, type, null);
                if (key == null)
                    continue;
                var childMapping = c.GetMapping(childType);
                var children = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(childType));
                var query = $"select * from \"{childMapping.TableName}\" where \"{childMapping.FindColumnWithPropertyName(key.Name).Name}\" = ?";
                foreach (var child in c.Query(childMapping, query, mapping.PK.GetValue(item)))
                    children.Add(Related(c, child, cascade, loaded));
                property.SetValue(item, children);
            }
        }

        private static object Related(SQLiteConnection c, object row, bool cascade, Dictionary<(Type, object), object> loaded)
        {
            if (row == null)
                return null;
            if (loaded.TryGetValue((row.GetType(), c.GetMapping(row.GetType()).PK.GetValue(row)), out var known))
                return known;
            if (cascade)
                LoadChildren(c, row, true, loaded);
            return row;
        }

        /// <summary>The property of owner that holds a key of target; relationName + "Id" wins where there are several.</summary>
        private static PropertyInfo ForeignKey(Type owner, Type target, string relationName)
        {
            // Key names given on the relationship attribute are not read, so the key is found only
            // by ForeignType, unlike the library, which uses those names when they are set.
            var keys = owner.GetProperties().Where(p => p.GetCustomAttribute<ForeignKeyAttribute>()?.ForeignType == target).ToList();
            return keys.FirstOrDefault(p => p.Name == relationName + "Id") ?? keys.FirstOrDefault();
        }

        /// <summary>
        /// Writes the element; its writable relations set their keys first (ManyToOne) or after
        /// (OneToMany, whose children are then written too when recursive, else updated).
        /// Read-only relations are not written.
        /// </summary>
        private static void Write(SQLiteConnection c, object element, bool recursive, bool insert)
        {
            var type = element.GetType();
            var relations = type.GetProperties()
                .Select(p => (property: p, relation: p.GetCustomAttribute<RelationshipAttribute>()))
                .Where(r => r.relation != null && !r.relation.ReadOnly && r.property.GetValue(element) != null)
                .ToList();

            foreach (var (property, _) in relations.Where(r => r.relation is ManyToOneAttribute))
                ForeignKey(type, property.PropertyType, property.Name)?.SetValue(element, c.GetMapping(property.PropertyType).PK.GetValue(property.GetValue(element)));

            if (insert)
                c.Insert(element);
            else
                c.Update(element);

            var pk = c.GetMapping(type).PK.GetValue(element);
            // With recursive, the children of every writable OneToMany are written whatever their
            // CascadeOperations, and ManyToOne targets are never written, while the library
            // cascades only relations marked CascadeInsert.
            foreach (var (property, _) in relations.Where(r => r.relation is OneToManyAttribute))
            {
                var key = ForeignKey(property.PropertyType.GetGenericArguments()[0], type, null);
                // Rows dropped from the list keep their key here, while the library's
                // UpdateWithChildren clears the key of children that are no longer in the list.
                foreach (var child in (IEnumerable)property.GetValue(element))
                {
                    key?.SetValue(child, pk);
                    if (recursive)
                        Write(c, child, true, insert);
                    else
                        c.Update(child);
                }
            }
        }
    }
}
