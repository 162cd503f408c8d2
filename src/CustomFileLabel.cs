using System;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;

internal class CustomFileLabel : StackLayout
{
    /// <summary>
    /// Invoked with this control when either X button is pressed, so the owner decides how the
    /// entry is removed.
    /// </summary>
    Action<CustomFileLabel> RemoveFileAction { get; set; }
    public CustomFileLabel(string fileName, Action<CustomFileLabel> action, FilePickerFileType fileType = null, string stream = null)
    {

        RemoveFileAction = action;
        // Every file type other than Images, including the null default, gets the plain text row;
        // only Images gets the preview branch.
        if (fileType != FilePickerFileType.Images)
        {   
            Orientation = StackOrientation.Horizontal;
            var fileLabel = new Label { Text = fileName };
            var removeFileLabelButton = new Button()
            {
                Text = "X",
                BackgroundColor = Color.Transparent,
                TextColor = Color.Black,
                Command = new Command(() => RemoveFileAction.Invoke(this))
            };

            Children.Add(fileLabel);
            Children.Add(removeFileLabelButton);
            
        }
        else
        {
            // The grid's fixed 250 height bounds the preview, and AspectFit scales the image
            // inside it without cropping.
            var grd = new Grid() {HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.StartAndExpand, HeightRequest = 250};
            // The stream argument holds base64 text, and each load through the factory decodes it
            // into a new MemoryStream.
            var img = new Image() { Source = ImageSource.FromStream(()=> new MemoryStream(Convert.FromBase64String(stream))), Aspect = Aspect.AspectFit};
            grd.Children.Add(img);            
            var removeImgLabelButton = new Button()
            {
                Text = "X",
                BackgroundColor = Color.Transparent,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Command = new Command(() => RemoveFileAction.Invoke(this))
            };
            // The orientation stays at the default vertical, so the X button is added first to sit
            // above the preview.
            Children.Add(removeImgLabelButton);
            Children.Add(grd);
        }
    }
}
