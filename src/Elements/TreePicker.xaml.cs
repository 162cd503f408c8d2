/*
 * Shows the display name of an item chosen from a list tree, and opens a picker popup when the
 * text entry gains focus. The choice is held in three linked bindable properties. Setting
 * SelectedItemValue sets SelectedItem, and a change to SelectedItem looks the item up in
 * App.Database.ListTreeItems and fills SelectedItemName from the result. The popup hands a choice
 * back through SelectItem, which writes all three properties, and the reset tap clears them. The
 * border, colour and shadow properties are one-way values that this class only stores.
 */
using MitaDex.Data.Entities;
using MitaDex.Views.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Elements
{
    public partial class TreePicker : ContentView
    {
        #region Properties

        /// <summary>
        /// Border colour, width, corner radius, inner background and shadow are stored and exposed
        /// here but never read by this class's own code.
        /// </summary>
        public static BindableProperty BorderColorProperty = BindableProperty.Create(
                                                    propertyName: nameof(BorderColor),
                                                    returnType: typeof(Color),
                                                    declaringType: typeof(TreePicker),
                                                    defaultValue: Color.FromHex("#929292"),
                                                    defaultBindingMode: BindingMode.OneWay);

        public static BindableProperty BorderWidthProperty = BindableProperty.Create(
                                                    propertyName: nameof(BorderWidth),
                                                    returnType: typeof(int),
                                                    declaringType: typeof(TreePicker),
                                                    defaultValue: 2,
                                                    defaultBindingMode: BindingMode.OneWay);

        public static BindableProperty CornerRadiusProperty = BindableProperty.Create(
                                                    propertyName: nameof(CornerRadius),
                                                    returnType: typeof(int),
                                                    declaringType: typeof(TreePicker),
                                                    defaultValue: 5,
                                                    defaultBindingMode: BindingMode.OneWay);

        public static BindableProperty InnerBackgroundColorProperty = BindableProperty.Create(
                                                    propertyName: nameof(InnerBackgroundColor),
                                                    returnType: typeof(Color),
                                                    declaringType: typeof(TreePicker),
                                                    defaultValue: Color.Transparent,
                                                    defaultBindingMode: BindingMode.OneWay);

        public static BindableProperty HasShadowProperty = BindableProperty.Create(
                                                    propertyName: nameof(HasShadow),
                                                    returnType: typeof(bool),
                                                    declaringType: typeof(TreePicker),
                                                    defaultValue: false,
                                                    defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Names the list tree the popup shows; while it is null or empty, focusing the entry opens
        /// nothing.
        /// </summary>
        public static readonly BindableProperty ListTreeIdProperty = BindableProperty.Create(
                                                    propertyName: nameof(ListTreeId),
                                                    returnType: typeof(string),
                                                    declaringType: typeof(TreePicker),
                                                    defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// OriginOfInformation, IsFilter and QuestionId are not read anywhere else in this class;
        /// their only use is to be passed unchanged to the popup when it opens.
        /// </summary>
        public static readonly BindableProperty OriginOfInformationProperty = BindableProperty.Create(
                                                    propertyName: nameof(OriginOfInformation),
                                                    returnType: typeof(bool),
                                                    declaringType: typeof(TreePicker),
                                                    defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty IsFilterProperty = BindableProperty.Create(
                                                    propertyName: nameof(IsFilter),
                                                    returnType: typeof(bool),
                                                    declaringType: typeof(TreePicker),
                                                    defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty QuestionIdProperty = BindableProperty.Create(
                                                    propertyName: nameof(QuestionId),
                                                    returnType: typeof(Guid),
                                                    declaringType: typeof(TreePicker),
                                                    defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Two-way so a binding can read the name back; it is written by the SelectedItem change
        /// handler, by SelectItem and by the reset tap.
        /// </summary>
        public static readonly BindableProperty SelectedItemNameProperty = BindableProperty.Create(
                                                    propertyName: nameof(SelectedItemName),
                                                    returnType: typeof(string),
                                                    declaringType: typeof(TreePicker),
                                                    defaultValue: string.Empty,
                                                    defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Holds the id of the chosen item as a string. Setting it to null empties the name
        /// synchronously, because that branch runs before any await; for a non-null id the setter
        /// returns before the name is updated.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
           BindableProperty.Create(nameof(SelectedItem),
                                    typeof(string),
                                    typeof(TreePicker),
                                    defaultBindingMode: BindingMode.TwoWay,
                                    defaultValue: default(string),
                                    propertyChanged: async (bindable, value, newValue) =>
                                    {
                                        // The display name is filled in only after the database
                                        // lookup completes, if the id is still the selected one.
                                        // If no item matches the id, the previous name stays on
                                        // screen.
                                        if (newValue != null)
                                        {
                                            var catalog = await App.Database.ListTreeItems.GetAsync(newValue as string);
                                            // Comparing with the current SelectedItem drops a
                                            // stale result: if id A is set and then id B before
                                            // A's lookup returns, A's name is not written over
                                            // B's.
                                            if (catalog != null && (bindable as TreePicker).SelectedItem == newValue as string)
                                                (bindable as TreePicker).SelectedItemName = catalog.ToString();
                                        }
                                        else (bindable as TreePicker).SelectedItemName = string.Empty;
                                    });

        /// <summary>
        /// Mirrors a string value onto SelectedItem, so a binding to either property drives the
        /// same lookup and name update.
        /// </summary>
        public static readonly BindableProperty SelectedItemValueProperty =
            BindableProperty.Create(nameof(SelectedItemValue),
                                    typeof(string),
                                    typeof(TreePicker),
                                    defaultValue: default(string),
                                    defaultBindingMode: BindingMode.TwoWay,
                                    propertyChanged: async (bindable, value, newValue) =>
                                    {
                                        // An empty string is treated like null: setting
                                        // SelectedItemValue to "" sets SelectedItem to null, which
                                        // in turn clears the name.
                                        if (!string.IsNullOrEmpty(newValue as string))
                                            (bindable as TreePicker).SelectedItem = newValue as string;
                                        else
                                            (bindable as TreePicker).SelectedItem = null;
                                    });

        /// <summary>
        /// ShowClearButton and ResetColor are only stored; Reset_OnTapped clears the selection
        /// without checking either of them.
        /// </summary>
        public static readonly BindableProperty ShowClearButtonProperty = BindableProperty.Create(
                                                    propertyName: nameof(ShowClearButton),
                                                    returnType: typeof(bool),
                                                    declaringType: typeof(TreePicker),
                                                    defaultValue: true,
                                                    defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty ResetColorProperty = BindableProperty.Create(
                                                    propertyName: nameof(ResetColor),
                                                    returnType: typeof(Color),
                                                    declaringType: typeof(TreePicker),
                                                    defaultValue: Color.Black,
                                                    defaultBindingMode: BindingMode.OneWay);

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }

        public int BorderWidth { get => (int)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }

        public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }

        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }

        public Color InnerBackgroundColor { get => (Color)GetValue(InnerBackgroundColorProperty); set => SetValue(InnerBackgroundColorProperty, value); }

        public string ListTreeId { get => (string)GetValue(ListTreeIdProperty); set => SetValue(ListTreeIdProperty, value); }

        public bool OriginOfInformation { get => (bool)GetValue(OriginOfInformationProperty); set => SetValue(OriginOfInformationProperty, value); }

        public bool IsFilter { get => (bool)GetValue(IsFilterProperty); set => SetValue(IsFilterProperty, value); }

        public Guid QuestionId { get => (Guid)GetValue(QuestionIdProperty); set => SetValue(QuestionIdProperty, value); }

        /// <summary>
        /// Calls ToString on the stored value instead of casting, and yields null when nothing is
        /// stored.
        /// </summary>
        public string SelectedItemName { get => GetValue(SelectedItemNameProperty)?.ToString(); set => SetValue(SelectedItemNameProperty, value); }

        public string SelectedItem { get => (string)GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        public string SelectedItemValue { get => (string)GetValue(SelectedItemValueProperty); set => SetValue(SelectedItemValueProperty, value); }

        public bool ShowClearButton { get => (bool)GetValue(ShowClearButtonProperty); set => SetValue(ShowClearButtonProperty, value); }

        public Color ResetColor { get => (Color)GetValue(ResetColorProperty); set => SetValue(ResetColorProperty, value); }

        #endregion Properties

        /// <summary>
        /// InitializeComponent creates the named child elements, including TextEntry, which the
        /// focus handler below uses.
        /// </summary>
        public TreePicker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Turns focusing the entry into a request to open the picker, so the entry is never typed
        /// into directly.
        /// </summary>
        private async void Text_OnFocused(object sender, FocusEventArgs e)
        {
            // Dropping focus right away means the entry does not stay focused while the popup is
            // open, so a later tap raises Focused again and reopens the picker.
            TextEntry.Unfocus();

            // With no list tree id there is nothing to pick from, so the entry just loses focus.
            if (!string.IsNullOrEmpty(ListTreeId))
            {
                // The current SelectedItem is passed along with SelectItem, the callback through
                // which a choice comes back; the remaining three arguments come straight from the
                // bindable properties.
                await TreePickerPopupPage.PickAsync(ListTreeId, SelectedItem, SelectItem, OriginOfInformation, QuestionId, IsFilter);
            }
        }

        /// <summary>
        /// Clears the selection in all three linked properties.
        /// </summary>
        private void Reset_OnTapped(object sender, EventArgs e)
        {
            // If SelectedItem held an id, its handler's null branch runs here and already empties
            // the name.
            SelectedItem = null;
            // This sets SelectedItem to null again through the value handler, which is no change
            // and runs no handler a second time.
            SelectedItemValue = null;
            // Still needed when SelectedItem was already null before the tap, since then neither
            // step above ran a handler that empties the name.
            SelectedItemName = string.Empty;
        }

        /// <summary>
        /// Callback handed to the popup; it needs a non-null item, since the item's Id and ToString
        /// are used directly.
        /// </summary>
        private void SelectItem(ListTreeItem selectedItem)
        {
            // Setting the id starts the database lookup, which may later write the name again from
            // the stored item.
            SelectedItem = selectedItem.Id;
            // Keeps SelectedItemValue in step; its handler assigns the same id to SelectedItem,
            // which is no change and starts no second lookup.
            SelectedItemValue = selectedItem.Id.ToString();
            // The name is written at once from the picked item, so it shows without waiting for
            // the lookup started above.
            SelectedItemName = selectedItem.ToString();
        }
    }
}
