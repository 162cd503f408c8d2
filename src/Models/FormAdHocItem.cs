namespace MitaDex.Models
{
    /// <summary>
    /// An ad-hoc form as the list of new ad-hoc answers shows it.
    /// </summary>
    public class FormAdHocItem
    {
        public string AdHocId { get; set; }

        public string Date { get; set; }

        public string Description { get; set; }
    }
}
