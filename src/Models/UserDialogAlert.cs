/*
 * Carries the cancel and confirm button texts for a dialog.
 */
namespace MitaDex.Models
{
    public class UserDialogAlert
    {
        public string CancelButtonText { get; set; }

        public string ConfirmButtonText { get; set; }
    }
}
