/*
 * Horizontal row with a scan button and a label that fills a string Value from a camera barcode
 * scan. Value is two-way bindable and seeded from the view model's Value. The label is set
 * directly, not bound, so it shows Value only at construction and after a successful scan.
 */
using System;
using EventHandler = System.EventHandler;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Path = System.IO.Path;
using System.IO;
using MitaDex.ViewModels.Templates;
using ZXing.Mobile;
using Rectangle = Xamarin.Forms.Rectangle;
using ZXing;

namespace MitaDex.Elements
{
    class CustomScanner : StackLayout
    {
        public static BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(string), typeof(CustomScanner), string.Empty, BindingMode.TwoWay);

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public CustomScanner(FormQuestionViewModel viewModel)
        {
            Orientation = StackOrientation.Horizontal;
            BindingContext = viewModel;

            // An empty view model value leaves Value at its default empty string.
            if (!string.IsNullOrEmpty(viewModel.Value)) Value = viewModel.Value;
            Label label = new Label { HorizontalOptions = LayoutOptions.FillAndExpand, Text = Value };
            Button scanButton = new Button { Text = MitaDex.Resources.Translation.Scan, HorizontalOptions = LayoutOptions.StartAndExpand };
            MobileBarcodeScanner scanner = new MobileBarcodeScanner();

            scanButton.Clicked += async (object a, EventArgs e) =>
            {
                scanner.UseCustomOverlay = false;
                ZXing.Result result = await scanner.Scan();
                // A null result leaves both Value and the label as they were.
                if (result != null)
                {
                    Value = result.Text;
                    label.Text = this.Value;
                }
            };

            Children.Add(scanButton);
            Children.Add(label);
        }
    }
}
