/*
 * Frame-derived view whose content and layout come entirely from its compiled XAML.
 */
using MitaDex.Resources;
using MitaDex.ViewModels.Templates;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Views.Templates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HistoryItemTemplate : Frame
	{
		public HistoryItemTemplate()
		{
			// Builds the XAML-declared children into this frame.
			InitializeComponent();
		}
	}
}
