using MitaDex.Data.Entities;
using System.Collections.Generic;
using System.Linq;

namespace MitaDex.Helpers
{
    public static class LocationExtensions
    {
        /// <summary>
        /// Links the locations under their parents through Children and returns those under
        /// parentId; without it, the roots: those with no parent, or whose parent is not in the list.
        /// </summary>
        public static List<Location> BuildLocationTree(this List<Location> locations, string parentId = null)
        {
            var level = locations.Where(l => parentId == null
                ? string.IsNullOrEmpty(l.ParentId) || !locations.Any(p => p.Id == l.ParentId)
                : l.ParentId == parentId).ToList();
            level.ForEach(l => l.Children = locations.BuildLocationTree(l.Id));
            return level;
        }

        /// <summary>
        /// Walks up from the location through its ancestors in the list, each holding only the
        /// previous one as its child, and returns the topmost.
        /// </summary>
        public static Location PathToRoot(this List<Location> locations, Location location)
        {
            var parent = locations.FirstOrDefault(l => l.Id == location.ParentId);
            if (parent == null)
                return location;
            parent.Children = new List<Location> { location };
            return locations.PathToRoot(parent);
        }
    }
}
