/*
 * A bordered location field that opens a picker popup instead of taking typed text, and keeps
 * three linked values: the selected location id, a string copy of that id for two-way binding, and
 * a display name. Setting SelectedLocationValue pushes a non-empty value into SelectedLocation,
 * and setting SelectedLocation looks the location up in App.Database to fill SelectedLocationName.
 * A pick from the popup comes back through SelectLocation and sets all three at once, while the
 * reset tap clears them.
 */
using MitaDex.Data.Entities;
using MitaDex.Views.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Elements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationPicker : ContentView
    {
        #region BindableProperty
        /// <summary>
        /// Appearance settings bound one way from the host; the defaults give a grey border 2 units
        /// wide with radius 5, a transparent inner background and no shadow.
        /// </summary>
        public static BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(LocationPicker), Color.FromHex("#929292"), BindingMode.OneWay);
        public static BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(LocationPicker), 2, BindingMode.OneWay);
        public static BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(LocationPicker), 5, BindingMode.OneWay);
        public static BindableProperty InnerBackgroundColorProperty = BindableProperty.Create(nameof(InnerBackgroundColor), typeof(Color), typeof(LocationPicker), Color.Transparent, BindingMode.OneWay);
        public static BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(LocationPicker), false, BindingMode.OneWay);
        /// <summary>
        /// Registered under the name SelectedLocationName and starts as an empty string, so an
        /// unset picker shows no text rather than null.
        /// </summary>
        public static readonly BindableProperty SelectedItemNameProperty = BindableProperty.Create(nameof(SelectedLocationName), typeof(string), typeof(LocationPicker), string.Empty, BindingMode.TwoWay);
        /// <summary>
        /// Each new id starts a database lookup, and the display name is set only when it finishes,
        /// if the id is still the selected one. If no location matches, the previous name stays. A
        /// null id clears the name at once.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedLocation), typeof(string), typeof(LocationPicker), null, BindingMode.TwoWay,
            propertyChanged: async (bindable, value, newValue) =>
            {
                if (newValue != null)
                {
                    var item = await App.Database.Locations.GetAsync(newValue as string);
                    if (item != null && (bindable as LocationPicker).SelectedLocation == newValue as string)
                        (bindable as LocationPicker).SelectedLocationName = item.ToString();
                }
                else
                    (bindable as LocationPicker).SelectedLocationName = string.Empty;
            });
        /// <summary>
        /// Forwards the bound value into SelectedLocation: null clears it, which in turn clears the
        /// name, but an empty string is ignored, so "" leaves the current selection as it was.
        /// </summary>
        public static readonly BindableProperty SelectedLocationValueProperty = BindableProperty.Create(nameof(SelectedLocationValue), typeof(string), typeof(LocationPicker), null, BindingMode.TwoWay,
            propertyChanged: async (bindable, value, newValue) =>
            {
                if (newValue != null)
                {
                    if (!string.IsNullOrEmpty(newValue as string))
                        (bindable as LocationPicker).SelectedLocation = newValue as string;
                }
                else
                    (bindable as LocationPicker).SelectedLocation = null;
            });
        public static readonly BindableProperty ShowClearButtonProperty = BindableProperty.Create(nameof(ShowClearButton), typeof(bool), typeof(LocationPicker), true, BindingMode.OneWay);
        public static readonly BindableProperty ResetColorProperty = BindableProperty.Create(nameof(ResetColor), typeof(Color), typeof(LocationPicker), Color.Black, BindingMode.OneWay);
        /// <summary>
        /// Passed unchanged to LocationPickerPopupPage.PickAsync each time the popup opens.
        /// </summary>
        public static readonly BindableProperty IsFilterProperty = BindableProperty.Create(nameof(IsFilter), typeof(bool), typeof(LocationPicker), false, BindingMode.OneWay);

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }
        public int BorderWidth
        {
            get => (int)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }
        public int CornerRadius
        {
            get => (int)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }
        public bool HasShadow
        {
            get => (bool)GetValue(HasShadowProperty);
            set => SetValue(HasShadowProperty, value);
        }
        public Color InnerBackgroundColor
        {
            get => (Color)GetValue(InnerBackgroundColorProperty);
            set => SetValue(InnerBackgroundColorProperty, value);
        }
        public string SelectedLocationName
        {
            // The null-conditional ToString lets a null stored value read back as null instead of
            // throwing.
            get => GetValue(SelectedItemNameProperty)?.ToString();
            set
            {
                SetValue(SelectedItemNameProperty, value);
            }
        }
        public string SelectedLocation
        {
            get => GetValue(SelectedItemProperty) as string;
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }
        public string SelectedLocationValue
        {
            get => GetValue(SelectedLocationValueProperty) as string;
            set
            {
                SetValue(SelectedLocationValueProperty, value);
            }
        }
        public bool ShowClearButton
        {
            get => (bool)GetValue(ShowClearButtonProperty);
            set => SetValue(ShowClearButtonProperty, value);
        }
        public Color ResetColor
        {
            get => (Color)GetValue(ResetColorProperty);
            set => SetValue(ResetColorProperty, value);
        }
        public bool IsFilter
        {
            get => (bool)GetValue(IsFilterProperty);
            set => SetValue(IsFilterProperty, value);
        }
        #endregion

        public LocationPicker()
        {
            // Set before InitializeComponent, so a Padding given in the XAML would replace this
            // value of 10.
            this.Padding = new Thickness(10);
            InitializeComponent();
        }

        async void Text_OnFocused(object sender, FocusEventArgs e)
        {
            // Dropping focus at once keeps the entry from taking typed input, and lets the next
            // tap focus it again and reopen the popup.
            TextEntry.Unfocus();
            // The current id and IsFilter go to the popup, and SelectLocation is the callback that
            // receives the chosen location.
            await LocationPickerPopupPage.PickAsync(SelectedLocation, SelectLocation, IsFilter);
        }
        void Reset_OnTapped(object sender, EventArgs e)
        {
            // Setting SelectedLocation to null already clears the name through its handler;
            // setting the name here as well keeps the field empty even if SelectedLocation was
            // null before, when no change event fires.
            SelectedLocation = null;
            SelectedLocationValue = null;
            SelectedLocationName = string.Empty;
        }

        void SelectLocation(Location selectedItem)
        {
            // Setting the id starts the database lookup in SelectedItemProperty, but the name is
            // also set directly two lines below, so it shows at once; when the lookup finds the
            // same id it writes the name again.
            SelectedLocation = selectedItem.Id;
            // Its handler sets SelectedLocation to the same string it already holds, so it starts
            // no second lookup.
            SelectedLocationValue = selectedItem.Id.ToString();
            SelectedLocationName = selectedItem.ToString();
        }
    }
}
