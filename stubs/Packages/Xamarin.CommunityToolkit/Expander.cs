// Stand-in for Xamarin.CommunityToolkit's Expander (the toolkit is not served for this build): a
// header, and a content shown only while expanded; tapping the header toggles it.
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public class Expander : StackLayout
    {
        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false,
                propertyChanged: (bindable, oldValue, newValue) => ((Expander)bindable).Show());

        private View _header;
        private View _content;

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public View Header
        {
            get => _header;
            set
            {
                _header = value;
                _header.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => IsExpanded = !IsExpanded) });
                Show();
            }
        }

        public View Content
        {
            get => _content;
            set { _content = value; Show(); }
        }

        /// <summary>
        /// This stub adds and removes the content at once, whereas the toolkit's Expander animates
        /// the content's height as it opens and closes.
        /// </summary>
        private void Show()
        {
            Children.Clear();
            if (_header != null)
                Children.Add(_header);
            if (_content != null && IsExpanded)
                Children.Add(_content);
        }
    }
}
