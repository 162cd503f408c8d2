/*
 * Carries a dialog's outcome as a single Ok flag.
 */
namespace MitaDex.Models
{
    public class UserDialogAnswer
    {
        public bool Ok { get; set; }
    }
}
