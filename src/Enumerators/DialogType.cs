/*
 * Dialog kinds the app can show, with one value: a sync confirmation.
 */
namespace MitaDex.Enumerators {
	public enum DialogType
	{
		ConfirmSync
	}
}
