namespace MitaDex.Helpers
{
    /// <summary>
    /// The advanced filter of the history list, shared between the filter page and the history page.
    /// </summary>
    public static class FilterHelper
    {
        public static bool AdvancedFilter { get; set; }

        public static bool IsFiltered { get; set; }

        public static string FormID { get; set; }

        public static string QuestionID { get; set; }

        public static string AnswerValue { get; set; }
    }
}
