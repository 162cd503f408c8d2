using System;
using System.Collections.Generic;

namespace MitaDex.Models
{
    /// <summary>
    /// One choice of a picker: Name is shown, Id (and Value) identify it, and LinkedSectionId names
    /// the sections that appear while it is chosen.
    /// </summary>
    public class PickerItem
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }

        public List<Guid> LinkedSectionId { get; set; }
    }
}
