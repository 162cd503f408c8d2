/*
 * The tile's frame, image and label are built once when their fields are created and assembled in
 * the constructor. Text, Image and the two colours pass straight through to those inner views, so
 * they hold no state of their own and cannot be bound. Command is the only bindable property, and
 * it is read only at tap time.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace MitaDex.Elements
{
    /// <summary>
    /// A dashboard tile: an image above a text, in a frame; a tap runs Command with CommandParam.
    /// </summary>
    public class CustomDashboardButton : ContentView
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(CustomDashboardButton));

        private readonly Frame _frame = new Frame { CornerRadius = 15 };
        private readonly Image _image = new Image { HeightRequest = 60 };
        private readonly Label _label = new Label { HorizontalTextAlignment = TextAlignment.Center };

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// A plain property, so it cannot be bound; its current value is read on each tap.
        /// </summary>
        public string CommandParam { get; set; }

        public string Text { get => _label.Text; set => _label.Text = value; }

        public ImageSource Image { get => _image.Source; set => _image.Source = value; }

        public Color FrameBackgroundColor { get => _frame.BackgroundColor; set => _frame.BackgroundColor = value; }

        public Color TextColor { get => _label.TextColor; set => _label.TextColor = value; }

        public CustomDashboardButton()
        {
            _frame.Content = new StackLayout { VerticalOptions = LayoutOptions.Center, Children = { _image, _label } };
            Content = _frame;
            // The lambda looks up Command when the tap happens, so a Command bound or replaced
            // after construction is used; with no Command, the tap does nothing.
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Command?.Execute(CommandParam)) });
        }
    }
}
