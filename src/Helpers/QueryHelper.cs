/*
 * Builds query filters that keep only rows in the chosen locations, treating each location's
 * dot-separated Code as a path in a tree. The selected Ids are looked up through the location
 * repository to get their codes, and optionally their ancestors' codes. These codes feed a
 * predicate that is widened with Or.
 */
using MitaDex.Data.Entities;
using MitaDex.Data.IRepositories;
using MitaDex.Interfaces;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MitaDex.Helpers
{
    public static class QueryHelper
    {
        /// <summary>
        /// Returns the ancestor codes, nearest first, each ending in a dot. For Code "A.B.C." the
        /// split keeps A, B and C, and the loop builds "A.B.C.", "A.B." and "A.". The first entry,
        /// the full path, is then removed, leaving "A.B." and "A.". Empty segments are dropped, so
        /// doubled or trailing dots don't change the result. A code with no segments leaves the
        /// list empty, and RemoveAt(0) then throws.
        /// </summary>
        public static List<string> GetParentLocationCodes(Location locationBase)
        {
            var locationCode = locationBase.Code;
            List<string> parentLocationsToInclude = new List<string>();
            var locationSplit = Array.FindAll(locationCode.Split('.'), e => !string.IsNullOrWhiteSpace(e));
            while (locationSplit.Length > 0)
            {
                var locationParent = string.Join(".", locationSplit) + ".";
                parentLocationsToInclude.Add(locationParent);
                Array.Resize(ref locationSplit, locationSplit.Length - 1);
            }
            parentLocationsToInclude.RemoveAt(0);
            return parentLocationsToInclude;
        }

        /// <summary>
        /// Resolves each Id with a separate repository query. Codes go into a set, so repeats
        /// collapse, but parent codes are appended as found and may repeat. The parent list stays
        /// null unless locationDirectParents is set.
        /// </summary>
        private static async Task<(HashSet<string> codesToStartWith, List<string> parentLocationsToInclude)> locationFilterComputeTree(ILocationRepository repository, IEnumerable<string> locations, bool locationDirectParents)
        {
            // Construire l'arbre
            HashSet<string> codesToStartWith = new HashSet<string>();
            List<string> parentLocationsToInclude = null;
            foreach (string locationId in locations)
            {
                Location location = await repository
                    .AsQueryable()
                    .FirstOrDefaultAsync(l => l.Id == locationId);
                codesToStartWith.Add(location.Code);
                if (locationDirectParents)
                {
                    if (parentLocationsToInclude == null)
                        parentLocationsToInclude = new List<string>();
                    parentLocationsToInclude.AddRange(GetParentLocationCodes(location));
                }
            }

            return (codesToStartWith, parentLocationsToInclude);
        }

        /// <summary>
        /// Delegates to the expression overload and narrows the given query with the result.
        /// </summary>
        public static async Task<AsyncTableQuery<T>> locationFilter<T>(ILocationRepository repository, AsyncTableQuery<T> query, IEnumerable<string> locations, bool locationDirectParents, bool includeChildren) where T : IHasLocation, new()
        {
            System.Linq.Expressions.Expression<Func<T, bool>> predicate = await locationFilter<T>(repository, locations, locationDirectParents, includeChildren);
            query = query.Where(predicate);
            return query;
        }

        public static async Task<System.Linq.Expressions.Expression<Func<T, bool>>> locationFilter<T>(ILocationRepository repository, IEnumerable<string> locations, bool locationDirectParents, bool includeChildren) where T : IHasLocation, new()
        {
            var (codesToStartWith, parentLocationsToInclude) = await locationFilterComputeTree(repository, locations, locationDirectParents);

            // Starting from False means each Or adds one match rule, and with no rules nothing
            // matches. With includeChildren, StartsWith on each code matches the location itself
            // and everything below it. Otherwise only the exact Ids match. Parent codes add exact
            // matches on top.
            var predicate = PredicateBuilder.False<T>();
            if (includeChildren)
            {
                foreach (string code in codesToStartWith)
                {
                    predicate = predicate.Or(u => u.Location.Code.StartsWith(code));
                }
            }
            else
                predicate = predicate.Or(u => locations.Contains(u.Location.Id));
            if (locationDirectParents)
                predicate = predicate.Or(u => parentLocationsToInclude.Contains(u.Location.Code));
            return predicate;
        }

        /// <summary>
        /// Applies the same rules as the generic overload, but to the Location's own Code and Id.
        /// </summary>
        public static async Task<IQueryable<Location>> locationFilter(ILocationRepository repository, IQueryable<Location> query, IEnumerable<string> locations, bool locationDirectParents, bool includeChildren)
        {
            var (codesToStartWith, parentLocationsToInclude) = await locationFilterComputeTree(repository, locations, locationDirectParents);

            var predicate = PredicateBuilder.False<Location>();
            if (includeChildren)
            {
                foreach (string code in codesToStartWith)
                {
                    predicate = predicate.Or(u => u.Code.StartsWith(code));
                }
            }
            else
                predicate = predicate.Or(u => locations.Contains(u.Id));
            if (locationDirectParents)
                predicate = predicate.Or(u => parentLocationsToInclude.Contains(u.Code));
            query = query.Where(predicate);
            return query;
        }
    }
}
