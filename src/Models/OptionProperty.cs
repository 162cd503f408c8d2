using System.Collections.Generic;

namespace MitaDex.Models
{
    /// <summary>
    /// A question's "options" property: a list of options, or a string naming a stored list.
    /// </summary>
    public class OptionProperty
    {
        public List<Option> optionList { get; set; }

        public string optionString { get; set; }
    }

    /// <summary>
    /// One option: its value, its title, and the ids of the sections it shows when chosen.
    /// </summary>
    public class Option
    {
        public string value { get; set; }

        public string title { get; set; }

        public List<string> linkedSection { get; set; }
    }
}
