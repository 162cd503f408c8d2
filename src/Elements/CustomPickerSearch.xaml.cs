/*
 * Shows an entry chosen from a list and lets the user pick or clear it through a pop-up page.
 * Focusing the text entry passes the current SelectedItem, the ItemsSource list and two callbacks
 * to CustomPickerPopupPage.PickAsync, and the pop-up then calls SelectItem or ClearSelection.
 * Change handlers chain the three selection properties: a new SelectedItemValue sets SelectedItem,
 * which in turn sets SelectedItemName, so the order of writes decides what is shown. When the
 * binding context is a FormQuestionViewModel, its Value follows the selection.
 */
using System;
using System.Collections.Generic;
using MitaDex.Models;
using MitaDex.Views.Pages;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MitaDex.Elements
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPickerSearch : ContentView
    {
        public static BindableProperty BorderColorProperty;
        public static BindableProperty BorderWidthProperty;
        public static BindableProperty CornerRadiusProperty;
        public static BindableProperty InnerBackgroundColorProperty;
        public static BindableProperty HasShadowProperty;
        public static readonly BindableProperty SelectedItemNameProperty;
        public static readonly BindableProperty SelectedItemProperty;
        public static readonly BindableProperty SelectedItemValueProperty;
        public static readonly BindableProperty ShowClearButtonProperty;
        public static readonly BindableProperty ResetColorProperty;
        public static readonly BindableProperty ItemsSourceProperty;
        public static readonly BindableProperty ItemSelectedEventProperty;

        /// <summary>
        /// Registers every bindable property before any instance exists. The styling properties
        /// default to a grey border of width 2, corner radius 5, a transparent inner background and
        /// no shadow, and they are two-way so a page can read changes back.
        /// </summary>
        static CustomPickerSearch()
        {
            BorderColorProperty = BindableProperty.Create(
                nameof(BorderColor),
                typeof(Color),
                typeof(CustomPickerSearch), Color.FromHex("#929292"), BindingMode.TwoWay);

            BorderWidthProperty = BindableProperty.Create(
                nameof(BorderWidth),
                typeof(int),
                typeof(CustomPickerSearch), 2, BindingMode.TwoWay);


            CornerRadiusProperty = BindableProperty.Create(
                nameof(CornerRadius),
                typeof(int),
                typeof(CustomPickerSearch), 5, BindingMode.TwoWay);


            InnerBackgroundColorProperty = BindableProperty.Create(
                nameof(InnerBackgroundColor),
                typeof(Color),
                typeof(CustomPickerSearch), Color.Transparent, BindingMode.TwoWay);

            HasShadowProperty = BindableProperty.Create(
                nameof(HasShadow),
                typeof(bool),
                typeof(CustomPickerSearch), defaultValue: false, BindingMode.TwoWay);

            SelectedItemNameProperty = BindableProperty.Create("SelectedItemName",
                typeof(string),
                typeof(CustomPickerSearch),
                string.Empty);

            // Passes a new item down to the displayed name. A null clears the name to null, but an
            // empty string matches neither branch and leaves the previous name in place.
            SelectedItemProperty = BindableProperty.Create("SelectedItem",
                typeof(string),
                typeof(CustomPickerSearch),
                null,
                BindingMode.OneWay, propertyChanged: async (bindable, value, newValue) =>
                {
                    if (newValue != null)
                    {
                        if (!string.IsNullOrEmpty(newValue as string))
                            (bindable as CustomPickerSearch).SelectedItemName = newValue as string;
                    }
                    else
                    {
                        (bindable as CustomPickerSearch).SelectedItemName = null;
                    }
                });

            // Follows the same pattern one level up. A non-empty value is copied into
            // SelectedItem, whose own handler then copies it into SelectedItemName. A null clears
            // both in turn, and an empty string changes nothing.
            SelectedItemValueProperty = BindableProperty.Create("SelectedItemValue",
                typeof(string),
                typeof(CustomPickerSearch), null,
                BindingMode.OneWay, propertyChanged: async (bindable, value, newValue) =>
                {
                    if (newValue != null)
                    {
                        if (!string.IsNullOrEmpty(newValue as string))
                            (bindable as CustomPickerSearch).SelectedItem = newValue as string;
                    }
                    else
                    {
                        (bindable as CustomPickerSearch).SelectedItem = null;
                    }
                });
            ShowClearButtonProperty = BindableProperty.Create("ShowClearButton",
                typeof(bool),
                typeof(CustomPickerSearch), defaultValue: true, BindingMode.TwoWay);
            ResetColorProperty = BindableProperty.Create("ResetColor",
                typeof(Color),
                typeof(CustomPickerSearch), Color.Black, BindingMode.TwoWay);


            // Holds the list handed to the pop-up on focus, which passes it on without any check
            // of its own.
            ItemsSourceProperty = BindableProperty.Create("ItemsSource",
                typeof(List<PickerItem>), typeof(CustomPickerSearch), null, BindingMode.OneWay);


            // Takes no arguments and runs after a pick, so listeners read the new selection from
            // the properties.
            ItemSelectedEventProperty = BindableProperty.Create("ItemSelectedEvent", typeof(Action),
                typeof(CustomPickerSearch), null, BindingMode.OneWay);
        }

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
        /// <summary>
        /// Holds the text shown to the user. The getter returns null when no value is stored.
        /// </summary>
        public string SelectedItemName
        {
            get
            {
                return GetValue(SelectedItemNameProperty)?.ToString();
            }

            set
            {
                SetValue(SelectedItemNameProperty, value);
            }
        }
        public string SelectedItem
        {
            get { return GetValue(SelectedItemProperty) as string; }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }
        public string SelectedItemValue
        {
            get { return GetValue(SelectedItemValueProperty) as string; }
            set
            {
                SetValue(SelectedItemValueProperty, value);
            }
        }
        public bool ShowClearButton
        {
            get { return (bool)GetValue(ShowClearButtonProperty); }
            set { SetValue(ShowClearButtonProperty, value); }
        }
        public Color ResetColor
        {
            get
            {
                return (Color)GetValue(ResetColorProperty);
            }
            set
            {
                SetValue(ResetColorProperty, value);
            }
        }
        public List<PickerItem> ItemsSource
        {
            get { return GetValue(ItemsSourceProperty) as List<PickerItem>; }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }
        public Action ItemSelectedEvent
        {
            get { return GetValue(ItemSelectedEventProperty) as Action; }
            set
            {
                SetValue(ItemSelectedEventProperty, value);
            }
        }

        private Thickness EntryPadding { get; set; }

        /// <summary>
        /// Focus is what triggers picking. The entry is unfocused at once, so its text is only ever
        /// changed through the pop-up's callbacks and never typed into directly.
        /// </summary>
        private async void Text_OnFocused(object sender, FocusEventArgs e)
        {
            TextEntry.Unfocus();
            await CustomPickerPopupPage.PickAsync(SelectedItem, SelectItem, ClearSelection, ItemsSource);
        }
        public CustomPickerSearch() : base()
        {
            // Sets padding to zero on the left and 10 on the other sides, before
            // InitializeComponent loads the XAML.
            Padding = new Thickness(0, 10, 10, 10);
            EntryPadding = new Thickness(10, 10, 10, 10);
            InitializeComponent();
        }

        /// <summary>
        /// Setting SelectedItem to null sets the name to null through its handler, so the name is
        /// set last to an empty string rather than left null. A question's view model loses its
        /// value too, as SelectItem gives it one.
        /// </summary>
        private void ClearSelection()
        {
            // Clearing does not run ItemSelectedEvent, so listeners of that callback are not told
            // of it.
            SelectedItem = null;
            SelectedItemValue = null;
            SelectedItemName = String.Empty;
            // The comparison is on the exact type, so a subclass of FormQuestionViewModel is left
            // untouched, and a null binding context skips the step.
            if (this.BindingContext?.GetType() == typeof(ViewModels.Templates.FormQuestionViewModel))
                ((ViewModels.Templates.FormQuestionViewModel)this.BindingContext).Value = null;
        }

        private void SelectItem(PickerItem selectedItem)
        {
            // The order of these writes matters. For an item with Id "7" and Name "Seven", setting
            // SelectedItem to "7" makes its handler set the name to "7". Setting SelectedItemValue
            // to "7" then writes the same "7" to SelectedItem, which raises no further change.
            // Only the last line replaces the name with "Seven", and writing the name first would
            // leave "7" on screen.
            this.SelectedItem = selectedItem.Id;
            this.SelectedItemValue = selectedItem.Id.ToString();
            this.SelectedItemName = selectedItem.Name.ToString();

            // This is again an exact type check, so only a FormQuestionViewModel itself receives
            // the value, and it gets it as a string.
            if (this.BindingContext.GetType() == typeof(ViewModels.Templates.FormQuestionViewModel))
            {
                ViewModels.Templates.FormQuestionViewModel viewModel = (ViewModels.Templates.FormQuestionViewModel)this.BindingContext;
                viewModel.Value = SelectedItemValue;
            }

            // Runs last, once the properties and the view model hold the new selection. A null
            // callback is skipped.
            ItemSelectedEvent?.Invoke();
        }

        /// <summary>
        /// Clears the same values as the pop-up's clear, without going through the pop-up.
        /// </summary>
        private void Reset_OnTapped(object sender, EventArgs e)
        {
            ClearSelection();
        }
    }
}
