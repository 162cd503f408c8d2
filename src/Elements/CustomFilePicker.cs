/*
 * Lets a form question collect files from the platform file picker or, optionally, the camera, and
 * keeps them in the bound FormQuestionViewModel. Each chosen file is read, converted to Base64,
 * resized, and appended in step to Streams and FileNames. Each file also gets a CustomFileLabel
 * child whose close action calls OnCloseClicked. After each change UpdateViewModel writes both
 * lists as JSON to FileStreams and Value. When the control is built, SetFromViewModel rebuilds the
 * lists and labels from those two properties. Children holds the pick button, the optional capture
 * button, then the labels in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Essentials;
using Newtonsoft.Json;
using MitaDex.Resources;
using MitaDex.Services;
using MitaDex.ViewModels.Templates;
using MitaDex.Helpers;

namespace MitaDex.Elements
{
    class CustomFilePicker : StackLayout
    {
        /// <summary>
        /// Resized Base64 content per file; entry i pairs with FileNames[i] and with the i-th label
        /// after the buttons.
        /// </summary>
        private List<string> Streams = new List<string>();
        private List<string> FileNames = new List<string>();
        /// <summary>
        /// Read on each click, so a change after construction takes effect on the next pick: true
        /// appends files, false replaces the current one.
        /// </summary>
        public bool isMultiPicker = false;
        private bool hasCaptureMode = false;
        private FilePickerFileType FileType = null;
        /// <summary>
        /// Number of buttons ahead of the labels in Children, 1 or 2 with capture mode; subtracting
        /// it from a label's child index gives its list position.
        /// </summary>
        private int indexOffset = 0;

        /// <summary>
        /// The buttons are added before SetFromViewModel runs, so restored labels come after them
        /// and indexOffset already counts every button.
        /// </summary>
        public CustomFilePicker(FormQuestionViewModel viewModel, string text, string captureText = null, bool hasCaptureMode = false, FilePickerFileType fileType = null)
        {
            BindingContext = viewModel;
            this.hasCaptureMode = hasCaptureMode;
            this.FileType = fileType;
            
            Button pickButton = new Button
            {
                Text = text
            };
            pickButton.Clicked += async (sender, e) =>
            {  
                PickOptions opts = new PickOptions();
                opts.FileTypes = FileType;
                
                IEnumerable<FileResult> results = null;
                FileResult result = null;

                if (isMultiPicker)
                    results = await FilePicker.PickMultipleAsync(opts);
                else
                    result = await FilePicker.PickAsync(opts);
                
                // Only the multiple pick fills results, so in single mode files is null and the
                // single result is handled by the else branch; a null results adds nothing here.
                var files = results?.ToList();

                if (files != null)
                {
                    foreach (var file in files)
                    {
                        // The using declaration disposes each stream at the end of its loop pass.
                        using var fileStream = await file.OpenReadAsync();
                        string base64Image = await ImageConverterHelper.ConvertToBase64(fileStream);
                        base64Image = ImageResizerHelper.ResizeImage(base64Image);

                        // Adding to Streams and FileNames in the same pass keeps their indices
                        // matched with the labels.
                        Streams.Add(base64Image);

                        // The stored name is a new GUID plus the original extension with its dot,
                        // so "photo.jpg" becomes "<guid>.jpg"; a name without one adds nothing.
                        var fileName = Guid.NewGuid().ToString() + System.IO.Path.GetExtension(file.FileName);
                        FileNames.Add(fileName);

                        this.Children.Add(new CustomFileLabel(fileName, OnCloseClicked, FileType, base64Image));
                    }

                    // The view model is written once, after the whole batch.
                    UpdateViewModel();
                }
                else if(result != null)
                {
                    using var fileStream = await result.OpenReadAsync();

                    if(!isMultiPicker)
                    {
                        // Single mode replaces the file: if the last child is a label, it goes
                        // through OnCloseClicked so the lists and view model drop it. Both lists
                        // are then cleared.
                        if(this.Children.Last().GetType() == typeof(CustomFileLabel))
                            OnCloseClicked((CustomFileLabel)this.Children.Last());

                        Streams.Clear();
                        FileNames.Clear();
                    }

                    string base64Image = await ImageConverterHelper.ConvertToBase64(fileStream);
                    base64Image = ImageResizerHelper.ResizeImage(base64Image);

                    Streams.Add(base64Image);

                    var fileName = Guid.NewGuid().ToString() + System.IO.Path.GetExtension(result.FileName);
                    FileNames.Add(fileName);

                    this.Children.Add(new CustomFileLabel(fileName, OnCloseClicked, FileType, base64Image));
                    UpdateViewModel();
                }
            };

            this.Children.Add(pickButton);
            indexOffset++;

            if (hasCaptureMode)
            {
                Button captureButton = new Button
                {
                    Text = captureText != null ? captureText : "Capturar "
                };
                // Same replace-or-append steps as the single pick, but the file comes from the
                // camera.
                captureButton.Clicked += async (sender, e) =>
                {
                    try
                    {
                        PickOptions opts = new PickOptions();
                        FileResult file = null;

                        // Capture only happens for Images or Videos. Any other FileType leaves
                        // file null and adds nothing.
                        if (FileType == FilePickerFileType.Images)
                        {
                            // When capture is unsupported, the alert is shown and the handler
                            // returns without changing anything.
                            if (MediaPicker.IsCaptureSupported)
                                file = await MediaPicker.CapturePhotoAsync();
                            else
                            {
                                DialogService.AlertAsync("Captura não suportada neste aparelho.");
                                return;
                            }
                        }
                        else if (FileType == FilePickerFileType.Videos)
                        {
                            if (MediaPicker.IsCaptureSupported)
                                file = await MediaPicker.CaptureVideoAsync();
                            else
                            {
                                DialogService.AlertAsync("Captura não suportada neste aparelho.");
                                return;
                            }
                        }

                        if (file != null)
                        {
                            using var fileStream = await file.OpenReadAsync();

                            if (!isMultiPicker)
                            {
                                if (this.Children.Last().GetType() == typeof(CustomFileLabel))
                                    OnCloseClicked((CustomFileLabel)this.Children.Last());

                                Streams.Clear();
                                FileNames.Clear();
                            }

                            string base64Image = await ImageConverterHelper.ConvertToBase64(fileStream);
                            base64Image = ImageResizerHelper.ResizeImage(base64Image);

                            Streams.Add(base64Image);

                            var fileName = Guid.NewGuid().ToString() + System.IO.Path.GetExtension(file.FileName);
                            FileNames.Add(fileName);

                            this.Children.Add(new CustomFileLabel(fileName, OnCloseClicked, FileType, base64Image));

                            UpdateViewModel();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors anywhere in capture, conversion or resizing end here, so a failed
                        // capture leaves the lists as they were before the failing step.
                        DialogService.ShowError(Translation.ErrorMessage);
                        App.Trace(ex.ToString());
                    }
                };

                this.Children.Add(captureButton);
                indexOffset++;
            }

            SetFromViewModel(viewModel);
        }

        void OnCloseClicked(CustomFileLabel toRemove)
        {
            // Example: with capture mode on, labels start at child index 2, so closing the label
            // at child 3 removes list entry 1 from both lists.
            int index = this.Children.IndexOf(toRemove);

            // The count checks skip a removal when that list is empty.
            if (Streams?.Count > 0)
                Streams.RemoveAt(index - indexOffset);

            if (FileNames?.Count > 0)
                FileNames.RemoveAt(index - indexOffset);

            this.Children.Remove(toRemove);            
            UpdateViewModel();
        }

        void UpdateViewModel()
        {  
            // BindingContext must still hold a FormQuestionViewModel, or this cast throws.
            var viewModel = (FormQuestionViewModel)BindingContext;
            // Example: FileNames ["a.jpg"] is stored in Value as ["a.jpg"] in JSON, and
            // FileStreams gets the matching content list.
            viewModel.FileStreams = JsonConvert.SerializeObject(Streams);
            viewModel.Value = JsonConvert.SerializeObject(FileNames);
        }
        
        /// <summary>
        /// Value is a JSON list of names and FileStreams an optional JSON list of Base64 data. When
        /// streams exist, names are read by stream position, so names must be at least as long.
        /// Without streams, labels show the name only. The restored names and contents join the
        /// lists, so removing and adding files keep them.
        /// </summary>
        public void SetFromViewModel(FormQuestionViewModel viewModel)
        {
            if (viewModel.Value != null)
            {
                // With a null Value nothing is restored and the lists stay empty.
                List<String> filesName = JsonConvert.DeserializeObject<List<string>>(viewModel.Value);

                List<string> streams = new List<string>();
            
                // A null or empty FileStreams leaves streams empty, which selects the name-only
                // branch.
                if(!string.IsNullOrEmpty(viewModel.FileStreams))
                    streams = JsonConvert.DeserializeObject<List<string>>(viewModel.FileStreams);

                if(streams.Count > 0)
                {
                    for (int i = 0; i < streams.Count; i++)
                    {
                        Streams.Add(streams[i]);
                        FileNames.Add(filesName[i]);
                        this.Children.Add(new CustomFileLabel(filesName[i], OnCloseClicked, FileType, streams[i]));
                    }
                }
                else
                {
                    foreach (var fileName in filesName)
                    {
                        FileNames.Add(fileName);
                        // These labels get no file type or content, only the name.
                        this.Children.Add(new CustomFileLabel(fileName, OnCloseClicked));
                    }
                }
            }
        }
    }
}
