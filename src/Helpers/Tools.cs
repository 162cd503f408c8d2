using MitaDex.Data.Entities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MitaDex
{
    public static class Tools
    {
        /// <summary>
        /// Symbols shown by the currency control, by the currency code of the question's property.
        /// </summary>
        public static readonly Dictionary<string, string> currencySymbols = new Dictionary<string, string>
        {
            { "BRL", "R$" }, { "USD", "US$" }, { "EUR", "€" }
        };

        /// <summary>
        /// Symbols shown by the weight control, by the unit of the question's property.
        /// </summary>
        public static readonly Dictionary<string, string> weightSymbols = new Dictionary<string, string>
        {
            { "g", "g" }, { "kg", "kg" }, { "t", "t" }, { "lb", "lb" }
        };

        /// <summary>
        /// Returns a new T made from obj. A list of view models becomes a new list of the same
        /// items; anything else is copied whole through JSON, so the copy shares no object with obj.
        /// </summary>
        public static T Cast<T>(this object obj)
        {
            if (obj is IEnumerable<BindableObject> items)
                return (T)Activator.CreateInstance(typeof(T), items);

            var settings = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(obj, settings));
        }

        /// <summary>
        /// The device's local time of a UTC time; DateTime.MinValue stays as it is.
        /// </summary>
        public static DateTime getTimeFromTimezone(DateTime utc)
        {
            return utc == DateTime.MinValue ? utc : DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime();
        }

        /// <summary>
        /// The question types whose answers are files, sent and fetched apart from the answers.
        /// </summary>
        public static bool isFileType(string questionTypeCode)
        {
            return questionTypeCode == "image" || questionTypeCode == "video" || questionTypeCode == "upload" || questionTypeCode == "signature";
        }

        /// <summary>
        /// Links the items under their parents through Children and returns those under parentId
        /// (null: the roots). With originOfInformation the items are only those the user may use,
        /// so an item whose parent is not among them is a root too.
        /// </summary>
        public static List<ListTreeItem> BuildListTree(List<ListTreeItem> items, string parentId, bool originOfInformation)
        {
            var level = items.Where(i => parentId == null
                ? i.ParentId == null || (originOfInformation && !items.Any(p => p.Id == i.ParentId))
                : i.ParentId == parentId).ToList();
            level.ForEach(i => i.Children = BuildListTree(items, i.Id, originOfInformation));
            return level;
        }
    }
}
