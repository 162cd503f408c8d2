/*
 * Framed signature field: the user draws on a pad, and pressing the save button turns the drawing
 * into PNG bytes. Those bytes are stored as base64 in the view model's FileStreams, while Value
 * gets a new file name. A preview image below the pad shows the saved signature. Saving also
 * disables the pad. When the view model already holds FileStreams, the preview shows the stored
 * image from construction. The inner layout follows the view model's IsEnabled.
 */
using System;
using EventHandler = System.EventHandler;
using Xamarin.Forms;
using Path = System.IO.Path;
using System.IO;
using MitaDex.ViewModels.Templates;
using SignaturePad.Forms;
using Newtonsoft.Json;
using System.Collections.Generic;
using Rectangle = Xamarin.Forms.Rectangle;

namespace MitaDex.Elements
{
    class CustomSignature : Frame
    {
        public CustomSignature(FormQuestionViewModel viewModel)
        {
            {
                Content = new StackLayout
                {
                    Spacing = 20,
                    Children =
                    {
                        new SignaturePadView
                        {
                            StrokeWidth = 2,
                            WidthRequest = 300,
                            HeightRequest = 200,
                            StrokeColor = Color.Black,
                            CaptionText = "",
                            ClearText = "X",
                        }, new Button
                        {
                            Text = MitaDex.Resources.Translation.SaveSignature
                        }, new Image()
                    }

                };

                // The indexes 0, 1 and 2 follow the order of the children above; reordering them
                // breaks these casts.
                var signature = ((SignaturePadView)((StackLayout)Content).Children[0]);

                var button = ((Button)((StackLayout)Content).Children[1]);

                var signatureImage = ((Image)((StackLayout)Content).Children[2]);

                button.Clicked += async (object source, EventArgs e) => {

                    Stream stream = await signature.GetImageStreamAsync(SignatureImageFormat.Png);

                    // The cast requires the pad to return a MemoryStream.
                    MemoryStream mstream = (MemoryStream)stream;

                    string base64Image = System.Convert.ToBase64String(mstream.ToArray());

                    // A fresh stream over a copy of the bytes starts at position 0 for the image
                    // source, independent of the original stream's position.
                    mstream = new MemoryStream(mstream.ToArray());

                    signatureImage.Source = ImageSource.FromStream(() => mstream);

                    signatureImage.Aspect = Aspect.AspectFit;

                    // Once saved, the pad no longer accepts drawing.
                    signature.IsEnabled = false;

                    //Reposition the filestream to the start, as the previous task moves the pointer to the end of the stream
                    stream.Position = 0;

                    // The name is random on every save and is not derived from the image bytes.
                    string filename = Guid.NewGuid().ToString() + ".png";

                    viewModel.FileStreams = base64Image;

                    viewModel.Value = filename;
                };

                if(viewModel.FileStreams != null)
                {
                    // Stored data is the bare base64 that the save above writes, or a JSON array
                    // of base64 strings of which only the first entry is shown.
                    List<String> fileStreams = viewModel.FileStreams.StartsWith("[") ? JsonConvert.DeserializeObject<List<String>>(viewModel.FileStreams) : new List<String> { viewModel.FileStreams };
                    // The list needs at least one entry for this index to succeed.
                    MemoryStream mstream = new MemoryStream(System.Convert.FromBase64String(fileStreams[0]));


                    signatureImage.Source = ImageSource.FromStream(() => mstream);

                    signatureImage.Aspect = Aspect.AspectFit;
                }

                ((StackLayout)Content).IsEnabled = viewModel.IsEnabled;
                // The black border and small corner radius frame the pad and preview as one field.
                BorderColor = Color.Black;
                CornerRadius = 2;

            }
        }
    }
}
