/*
 * Builds the Xamarin.Forms input control for one form question. BuildQuestionField reads the
 * question type code, creates a matching control, and binds its value and enabled state to the
 * FormQuestionViewModel. It then passes the control, with the question's properties parsed from
 * JSON, to PropertyInterpreter. PropertyInterpreter applies the properties it recognizes: limits,
 * placeholder, options for checkbox, radio and drop-down questions, rich text for paragraphs, and
 * tree and unit settings. For user pickers it also loads the user list from the local database.
 * The order matters, because option and text properties fill layouts that BuildQuestionField
 * creates empty.
 */
using MitaDex.Data.Entities;
using MitaDex.Models;
using MitaDex.Elements;
using MitaDex.ViewModels.Templates;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MitaDex.Helpers
{
    /// <summary>
    /// Static helper with no state of its own; every call works only on the view model passed in
    /// and on the data it reads from App.Database.
    /// </summary>
    class QuestionTypeSelector
    {
        /// <summary>
        /// Returns the control for viewModel.Question, or null for "document" and for any code not
        /// listed. Every control except the location, tree and user pickers is created with
        /// viewModel as its BindingContext, so bindings to "Value" and "IsEnabled" resolve against
        /// the view model. Exceptions from parsing saved values or applying properties reach the
        /// caller.
        /// </summary>
        public static View BuildQuestionField(FormQuestionViewModel viewModel)
        {
            FormQuestion question = viewModel.Question;
            // The parsed list is stored back on the question entity, so PropertyInterpreter and
            // later readers see the same objects. A JSON null here gives a null list, which the
            // next line counts as having no properties.
            question.PropertiesList = JsonConvert.DeserializeObject<List<QuestionTypeProperty>>(question.Properties);
            // True only for a non-empty list; together with the type code it decides below whether
            // PropertyInterpreter runs.
            bool properties = question.PropertiesList != null && question.PropertiesList.Count > 0;
            // One zero margin shared by most controls; it is a struct, so each initializer gets
            // its own copy.
            Thickness spacing = new Thickness(0);
            object field = null;
            spacing.Left = 0;
            try
            {
                // The codes are matched exactly and case-sensitively here, while
                // PropertyInterpreter compares lowercased codes; a code written as "DropDownList"
                // would fall to the default branch and produce no control.
                switch (question.QuestionType.Code)
                {
                    /* short answer */
                    case "shortAnswer":
                        // Single-line text answer; the Text property is two-way bound to Value, so
                        // typing updates the view model directly.
                        field = new CustomEntry
                        {
                            InnerBackgroundColor = Color.Transparent,
                            BorderColor = Color.FromHex("#929292"),
                            TextColor = Color.Black,
                            BorderWidth = 2,
                            Margin = spacing,
                            BindingContext = viewModel
                        };

                        ((CustomEntry)field).SetBinding(CustomEntry.TextProperty, "Value");
                        ((CustomEntry)field).SetBinding(CustomEntry.IsEnabledProperty, "IsEnabled");

                        break;
                    /* paragraph */
                    case "paragraph":
                        // An empty vertical layout; its content comes only from the "text"
                        // property, which PropertyInterpreter parses into paragraph blocks and
                        // appends here.
                        field = new StackLayout
                        {
                            Orientation = StackOrientation.Vertical,
                            Margin = new Thickness(0),
                            Padding = new Thickness(0)
                        };
                        break;
                    /* long answer */
                    case "longAnswer":
                        // Same entry and bindings as a short answer, but with no border settings.
                        field = new CustomEntry
                        {
                            BackgroundColor = Color.Transparent,
                            TextColor = Color.Black,
                            Margin = spacing,
                            BindingContext = viewModel
                        };

                        ((CustomEntry)field).SetBinding(CustomEntry.TextProperty, "Value");
                        ((CustomEntry)field).SetBinding(CustomEntry.IsEnabledProperty, "IsEnabled");
                        break;
                    /* number */
                    case "number":
                        // Numeric entry bound like a text entry; its MinValue and MaxValue come
                        // from the "minlength" and "maxlength" properties.
                        field = new CustomNumericEntry
                        {
                            InnerBackgroundColor = Color.Transparent,
                            TextColor = Color.Black,
                            BorderColor = Color.FromHex("#929292"),
                            BorderWidth = 2,
                            Margin = spacing,
                            BindingContext = viewModel
                        };

                        ((CustomNumericEntry)field).SetBinding(CustomNumericEntry.TextProperty, "Value");
                        ((CustomNumericEntry)field).SetBinding(CustomNumericEntry.IsEnabledProperty, "IsEnabled");
                        break;
                    /* date */
                    case "date":
                        // The picker is bound before the saved value is assigned, so the
                        // assignment also flows through the binding into Value.
                        field = new NullableDatePicker
                        {
                            Margin = spacing,
                            BorderColor = Color.FromHex("#929292"),
                            TextColor = Color.Black,
                            BorderWidth = 2,
                            CornerRadius = 5,
                            BindingContext = viewModel
                        };
                        ((NullableDatePicker)field).SetBinding(NullableDatePicker.NullableDateProperty, "Value");
                        ((NullableDatePicker)field).SetBinding(NullableDatePicker.IsEnabledProperty, "IsEnabled");
                        // A saved date has the pattern the submits store, dd/MM/yyyy, for example
                        // 05/03/2024; any other shape throws.
                        if (viewModel.Value != null)
                            ((NullableDatePicker)field).NullableDate = DateTime.ParseExact(viewModel.Value, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                        break;
                    /* time */
                    case "time":
                        // A saved value such as "14:30" or "14:30:00" becomes 14 hours 30 minutes;
                        // a string TimeSpan.Parse cannot read throws and ends the build.
                        field = new NullableTimePicker
                        {
                            Margin = spacing,
                            BorderColor = Color.FromHex("#929292"),
                            TextColor = Color.Black,
                            BorderWidth = 2,
                            CornerRadius = 5,
                            BindingContext = viewModel
                        };
                        ((NullableTimePicker)field).SetBinding(NullableTimePicker.TimeReturnProperty, "Value");
                        ((NullableTimePicker)field).SetBinding(NullableTimePicker.IsEnabledProperty, "IsEnabled");
                        // Null means no saved answer, so the picker keeps its empty state.
                        if (viewModel.Value != null)
                            ((NullableTimePicker)field).NullableTime = TimeSpan.Parse(viewModel.Value);
                        break;
                    /* dateTime */
                    case "datetime":
                        // Unlike the date and time pickers, no TextColor is set, so the control
                        // keeps its own default.
                        field = new CustomDateTimePicker
                        {
                            Margin = spacing,
                            BorderColor = Color.FromHex("#929292"),
                            BorderWidth = 2,
                            CornerRadius = 5,
                            BindingContext = viewModel
                        };
                        ((CustomDateTimePicker)field).SetBinding(NullableTimePicker.IsEnabledProperty, "IsEnabled");
                        // Bound first, as the date case: a saved value, dd/MM/yyyy HH:mm:ss, is then
                        // set, and the binding writes it back in the form the submits parse.
                        ((CustomDateTimePicker)field).SetBinding(CustomDateTimePicker.DateTimeProperty, "Value");
                        // Without a saved value the control keeps whatever DateTime it starts
                        // with.
                        if (viewModel.Value != null)
                            ((CustomDateTimePicker)field).DateTime = DateTime.ParseExact(viewModel.Value, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    /* currency */
                    case "currency":
                        // Binds ValueProperty rather than a text property; its Symbol, Divider,
                        // DecimalDivider and limits are set later by the "currency", "maxlength"
                        // and "minlength" properties.
                        field = new CustomCurrency
                        {
                            InnerBackgroundColor = Color.Transparent,
                            BorderColor = Color.FromHex("#929292"),
                            TextColor = Color.Black,
                            BorderWidth = 2,
                            Margin = spacing,
                            BindingContext = viewModel
                        };
                        ((CustomCurrency)field).SetBinding(CustomCurrency.ValueProperty, "Value");
                        ((CustomCurrency)field).SetBinding(CustomCurrency.IsEnabledProperty, "IsEnabled");
                        break;
                    /* weight */
                    case "weight":
                        // Bound like the currency control; the "weight" property supplies its unit
                        // symbol and divider.
                        field = new CustomWeight
                        {
                            InnerBackgroundColor = Color.Transparent,
                            BorderColor = Color.FromHex("#929292"),
                            TextColor = Color.Black,
                            BorderWidth = 2,
                            Margin = spacing,
                            BindingContext = viewModel
                        };
                        ((CustomWeight)field).SetBinding(CustomWeight.ValueProperty, "Value");
                        ((CustomWeight)field).SetBinding(CustomWeight.IsEnabledProperty, "IsEnabled");
                        break;
                    /* location */
                    case "location":
                        // No BindingContext is set, so its bindings resolve against the context it
                        // inherits from the layout it is placed in.
                        field = new LocationPicker
                        {
                            InnerBackgroundColor = Color.Transparent,
                            BorderColor = Color.FromHex("#929292"),
                            BorderWidth = 2,
                            CornerRadius = 5,
                            Padding = new Thickness(10)
                        };
                        ((LocationPicker)field).SetBinding(LocationPicker.IsEnabledProperty, "IsEnabled");
                        ((LocationPicker)field).SetBinding(LocationPicker.SelectedLocationValueProperty, "Value");
                        break;
                    // The view model goes into the constructor; enabled state and scanned value
                    // are then bound by property name.
                    case "qrcode":
                        field = new CustomScanner(viewModel);
                        ((CustomScanner)field).SetBinding(CustomScanner.IsEnabledProperty, "IsEnabled");
                        ((CustomScanner)field).SetBinding(CustomScanner.ValueProperty, "Value");
                        break;
                    // Built the same way as the scanner: view model in the constructor, then
                    // IsEnabled and Value bindings.
                    case "geolocation":
                        field = new CustomGeoLocation(viewModel);
                        ((CustomGeoLocation)field).SetBinding(CustomGeoLocation.IsEnabledProperty, "IsEnabled");
                        ((CustomGeoLocation)field).SetBinding(CustomGeoLocation.ValueProperty, "Value");
                        break;
                    /* signature */
                    case "signature":
                        // Only the enabled state is bound here; no Value binding is set for the
                        // signature.
                        field = new CustomSignature(viewModel);
                        ((CustomSignature)field).SetBinding(CustomSignature.IsEnabledProperty, "IsEnabled");
                        break;
                    /* droplist */
                    case "dropDownList":
                        // Items appear by their Name property; the list itself and the selected
                        // index are filled by the "options" property, and no Value binding is set
                        // here.
                        field = new CustomPicker
                        {
                            Margin = spacing,
                            BorderColor = Color.FromHex("#929292"),
                            TextColor = Color.Black,
                            BorderWidth = 2,
                            CornerRadius = 5,
                            BindingContext = viewModel,
                            ItemDisplayBinding = new Binding("Name")
                        };
                        ((CustomPicker)field).SetBinding(CustomPicker.IsEnabledProperty, "IsEnabled");
                        break;
                    /* tree view */
                    case "treeview":
                        // The selection binding to Value and the list id are added only when the
                        // question has a "treelist" property; without one the picker has no Value
                        // binding.
                        field = new TreePicker
                        {
                            InnerBackgroundColor = Color.Transparent,
                            BorderColor = Color.FromHex("#929292"),
                            BorderWidth = 2,
                            CornerRadius = 5,
                            Padding = new Thickness(10)
                        };
                        ((TreePicker)field).SetBinding(TreePicker.IsEnabledProperty, "IsEnabled");
                        break;
                    /* image */
                    case "image":
                        // The view model, two strings, a flag and the image file type go to the
                        // picker's constructor.
                        field = new CustomFilePicker(viewModel, "Enviar Imagem", "Capturar Imagem", true, FilePickerFileType.Images);
                        ((CustomFilePicker)field).SetBinding(CustomFilePicker.IsEnabledProperty, "IsEnabled");
                        break;
                    /* video */
                    case "video":
                        // Same picker as the image case, with video strings and the video file
                        // type.
                        field = new CustomFilePicker(viewModel, "Enviar Vídeo", "Capturar Vídeo", true, FilePickerFileType.Videos);
                        ((CustomFilePicker)field).SetBinding(CustomFilePicker.IsEnabledProperty, "IsEnabled");
                        break;
                    /* checkbox */
                    case "checkbox":
                        // Empty container; the "options" property adds one row per option, each a
                        // checkbox and a label.
                        field = new StackLayout
                        {
                            BindingContext = viewModel,
                            Orientation = StackOrientation.Vertical
                        };
                        break;
                    /* radio button */
                    case "radioButton":
                        // Empty container; the "options" property adds one radio button per
                        // option, all in one group.
                        field = new StackLayout
                        {
                            BindingContext = viewModel,
                            Orientation = StackOrientation.Vertical
                        };
                        break;
                    /* pickerWithSearch */
                    case "userPicker":
                        // Its user list is loaded in PropertyInterpreter, which the check after
                        // the switch runs for this code even when the question has no properties.
                        field = new CustomPickerSearch
                        {
                            Margin = spacing,
                            BorderColor = Color.FromHex("#929292"),
                            BorderWidth = 2,
                            CornerRadius = 5,
                            BindingContext = viewModel
                        };
                        ((CustomPickerSearch)field).SetBinding(CustomPicker.IsEnabledProperty, "IsEnabled");
                        break;
                    /* upload */
                    case "upload":
                        // Generic upload: one string, no second string, the flag off and no file
                        // type filter.
                        field = new CustomFilePicker(viewModel, "Enviar arquivo", null, false, null);
                        ((CustomFilePicker)field).SetBinding(CustomFilePicker.IsEnabledProperty, "IsEnabled");
                        break;
                    /* optionButton */
                    case "optionButton":
                        // The toggle state is bound straight to Value.
                        field = new Switch
                        {
                            BindingContext = viewModel
                        };
                        ((Switch)field).SetBinding(Switch.IsToggledProperty, "Value");
                        ((Switch)field).SetBinding(Switch.IsEnabledProperty, "IsEnabled");
                        break;
                    /* select pre-configured */
                    case "select":
                        // The selected item is bound to Value; the shown option handling fills
                        // item lists only for drop-down lists, so this picker gets no items from
                        // it.
                        field = new CustomPicker
                        {
                            BorderColor = Color.FromHex("#929292"),
                            TextColor = Color.Black,
                            BorderWidth = 2,
                            CornerRadius = 5,
                            Margin = spacing,
                            BindingContext = viewModel
                        };

                        ((CustomPicker)field).SetBinding(Picker.SelectedItemProperty, "Value");
                        ((CustomPicker)field).SetBinding(CustomPicker.IsEnabledProperty, "IsEnabled");

                        break;
                    /* document */
                    case "document":
                        // Document questions get no input control; the caller receives null just
                        // as for an unknown code.
                        return null;
                    default:
                        return null;
                }

                // User pickers always go through PropertyInterpreter, because the user list is
                // loaded there; other types need at least one property and a built control.
                if ((properties && field != null) || question.QuestionType.Code == "userPicker")
                    PropertyInterpreter(ref field, question.PropertiesList, question.QuestionType.Code, viewModel);
            }
            catch (Exception)
            {
                // Rethrows the original exception with its stack unchanged.
                throw;
            }

            // The result is the built control cast to View, or null only through the returns in
            // the switch.
            return (View)field;
        }

        /// <summary>
        /// Applies the properties in list order to field, cast to the concrete type chosen by code.
        /// A property that does not fit its control type, such as "currency" on a short answer,
        /// fails its cast, and the exception propagates except inside the "text" branch. After the
        /// loop, user pickers get their items.
        /// </summary>
        private static void PropertyInterpreter(ref object field, List<QuestionTypeProperty> properties, string code, FormQuestionViewModel viewModel)
        {
            try
            {
                // Stays null for every code except the user picker, which keeps the final step
                // after the loop from running for other types.
                List<Data.Entities.User> userList = null;

                if (code.ToLower().Equals("userpicker"))
                {
                    // Blocks on the asynchronous query, so the whole user table is read before any
                    // property is applied.
                    userList = App.Database.Users.GetAllAsync().Result;
                }

                // A null list is replaced by an empty one, so a user picker without properties
                // still reaches the user-list step.
                foreach (QuestionTypeProperty p in properties ?? new List<QuestionTypeProperty>())
                {
                    // Skips both a real null and the literal string "null", which property values
                    // can carry after serialization.
                    if (p.Value != null && !p.Value.Equals("null"))
                    {
                        // Property names are lowercased, so "MaxLength" and "maxlength" both
                        // match; names not listed here are ignored, since the switch has no
                        // default.
                        switch (p.Prop.ToLower())
                        {
                            case "required":
                                // Only "true" in any letter case makes the answer required; any
                                // other string, such as "1" or "yes", sets it to false.
                                viewModel.Required = p.Value.ToLower().Equals("true");
                                break;
                            // For numeric controls this sets an upper value, not a length: "500"
                            // on a number gives MaxValue 500. Values that do not parse as long
                            // throw FormatException.
                            case "maxlength":
                                if (code == "number")
                                    ((CustomNumericEntry)field).MaxValue = long.Parse(p.Value);
                                else if (code == "currency")
                                    ((CustomCurrency)field).MaxValue = long.Parse(p.Value);
                                else if (code == "weight")
                                    ((CustomWeight)field).MaxValue = long.Parse(p.Value);
                                else
                                {
                                    // Other controls are set by reflection, so any control with an
                                    // int MaxLength property, such as an entry, gets it ("10"
                                    // gives 10), and controls without one are left unchanged.
                                    PropertyInfo propertyInfo = field.GetType().GetProperty("MaxLength");
                                    if (propertyInfo != null)
                                        propertyInfo.SetValue(field, int.Parse(p.Value));
                                }
                                break;
                            // Only number, currency and weight controls use this property, as a
                            // lower value; for other types it has no effect.
                            case "minlength":
                                if (code == "number")
                                {
                                    ((CustomNumericEntry)field).MinValue = long.Parse(p.Value);
                                }
                                else if (code == "currency")
                                    ((CustomCurrency)field).MinValue = long.Parse(p.Value);
                                else if (code == "weight")
                                    ((CustomWeight)field).MinValue = long.Parse(p.Value);
                                break;
                            // Applied by reflection to controls that have FontAttributes; "true"
                            // sets bold and "false" leaves the font alone, while any other string
                            // makes bool.Parse throw.
                            case "bold":
                                PropertyInfo propertyInfoBold = field.GetType().GetProperty("FontAttributes");
                                if (propertyInfoBold != null)
                                    if (bool.Parse(p.Value))
                                        propertyInfoBold.SetValue(field, FontAttributes.Bold);
                                break;
                            // The raw value is copied as it is, so any quotes stored in it show in
                            // the placeholder.
                            case "placeholder":
                                PropertyInfo propertyInfoPlaceholder = field.GetType().GetProperty("Placeholder");
                                if (propertyInfoPlaceholder != null)
                                    propertyInfoPlaceholder.SetValue(field, p.Value);
                                break;
                            // Two shapes are accepted: an inline list of options, or the id of a
                            // stored list whose items come from the local ListItems table.
                            case "options":
                                try
                                {
                                    // An inline array such as [{"title":"Yes","value":"1"}]
                                    // becomes {"optionList":[{"title":"Yes","value":"1"}]}, so
                                    // both shapes deserialize into one OptionProperty.
                                    if (p.Value.StartsWith("[{\""))
                                    {
                                        p.Value = "{\"optionList\":" + p.Value + "}";
                                    }
                                    else if (!p.Value.StartsWith("{"))
                                    {
                                        // Any other value that is not already an object is wrapped
                                        // as optionString, so it must be a JSON string literal,
                                        // such as a quoted list id; an unquoted value makes the
                                        // JSON invalid and the deserializer throws.
                                        p.Value = "{\"optionString\":" + p.Value + "}";
                                    }

                                    var optionListProperties = JsonConvert.DeserializeObject<OptionProperty>(p.Value);

                                    // A present but empty inline list also falls to the
                                    // stored-list branch, where Guid.Parse on a missing
                                    // optionString throws.
                                    if (optionListProperties.optionList != null && optionListProperties.optionList.Count > 0)
                                    {
                                        if (code.ToLower().Equals("checkbox"))
                                        {
                                            // A saved checkbox answer such as ["a","b"] loses its
                                            // quotes to become [a,b], then its first and last
                                            // characters to become a,b, and splits into "a" and
                                            // "b". A saved value shorter than two characters makes
                                            // Substring throw.
                                            List<string> viewModelSplited = new List<string>();
                                            if (viewModel.Value != null)
                                                viewModelSplited.AddRange(viewModel.Value.Replace("\"", "").Substring(1, viewModel.Value.Replace("\"", "").Length - 2).Split(","));

                                            foreach (var item in optionListProperties.optionList)
                                            {
                                                var itemLayout = new StackLayout
                                                {
                                                    Orientation = StackOrientation.Horizontal,
                                                    Spacing = 5
                                                };

                                                // This first state compares the option with the
                                                // whole saved value; for a saved answer it is
                                                // replaced at the membership check below.
                                                bool isChecked = false;
                                                if (viewModel.Value != null)
                                                    isChecked = item.value.Equals(viewModel.Value);

                                                // The view model goes to the constructor; the option
                                                // value is what gets matched against the saved
                                                // answer.
                                                CustomCheckBox checkbox = new CustomCheckBox(viewModel)
                                                {
                                                    Value = item.value,
                                                    Text = item.title,
                                                    IsChecked = isChecked,
                                                };

                                                // Null entries in linkedSection are skipped, and
                                                // each remaining id must be a valid GUID or
                                                // Guid.Parse throws.
                                                if (item.linkedSection.Count > 0)
                                                {
                                                    foreach (string sectionId in item.linkedSection)
                                                    {
                                                        if (sectionId != null)
                                                            checkbox.LinkedSectionId.Add(Guid.Parse(sectionId));
                                                    }
                                                }

                                                // Enabled state follows the question's IsEnabled,
                                                // like the other controls.
                                                checkbox.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
                                                // A saved answer decides the final state: the option
                                                // is checked only if its value is one of the split
                                                // entries.
                                                if (viewModel.Value != null)
                                                    checkbox.IsChecked = viewModelSplited.Contains(checkbox.Value.ToString());

                                                itemLayout.Children.Add(checkbox);

                                                // A separate label, vertically centred, shows the
                                                // option title beside the checkbox in the horizontal
                                                // row.
                                                Label title = new Label();
                                                title.Text = item.title;
                                                title.TextColor = Color.Black;
                                                title.VerticalTextAlignment = TextAlignment.Center;
                                                title.HorizontalTextAlignment = TextAlignment.Start;
                                                title.VerticalOptions = new LayoutOptions(LayoutAlignment.Center, false);

                                                // Rows are appended in the order of the option list.
                                                itemLayout.Children.Add(title);

                                                ((StackLayout)field).Children.Add(itemLayout);
                                            }
                                        }
                                        else if (code.ToLower().Equals("radiobutton"))
                                        {
                                            // Unlike checkboxes, a radio answer is a single value,
                                            // so each button is compared with the whole saved
                                            // value.
                                            foreach (var item in optionListProperties.optionList)
                                            {
                                                var isChecked = false;
                                                if (viewModel.Value != null)
                                                    isChecked = item.value.Equals(viewModel.Value);

                                                // GroupName joins the question id and section id, so
                                                // buttons of one question exclude each other and
                                                // never interact with another question's buttons;
                                                // for example ids "q1" and "s1" give group "q1s1".
                                                CustomRadioButton radioButton = new CustomRadioButton
                                                {
                                                    Content = item.title,
                                                    Value = item.value,
                                                    TextColor = Color.Black,
                                                    GroupName = viewModel.Question.Id + viewModel.Question.FormSectionId.ToString(),
                                                    IsChecked = isChecked
                                                };

                                                // Bound after creation so the buttons follow the
                                                // question's enabled state.
                                                radioButton.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");

                                                // Linked section ids are parsed as in the checkbox
                                                // branch, skipping nulls.
                                                if (item.linkedSection.Count > 0)
                                                {
                                                    foreach (string sectionId in item.linkedSection)
                                                    {
                                                        if (sectionId != null)
                                                            radioButton.LinkedSectionId.Add(Guid.Parse(sectionId));
                                                    }
                                                }

                                                ((StackLayout)field).Children.Add(radioButton);
                                            }
                                        }
                                        else if (code.ToLower().Equals("dropdownlist"))
                                        {
                                            // Each option becomes a PickerItem whose Name is the
                                            // shown title, matching the ItemDisplayBinding set
                                            // when the picker was built.
                                            List<PickerItem> pickerItemCollection = new List<PickerItem>();

                                            foreach (var item in optionListProperties.optionList)
                                            {
                                                PickerItem pickerItem = new PickerItem
                                                {
                                                    Id = item.value,
                                                    Name = item.title
                                                };

                                                // The list is created only when an option has linked
                                                // sections; otherwise LinkedSectionId is left unset.
                                                if (item.linkedSection.Count > 0)
                                                {
                                                    pickerItem.LinkedSectionId = new List<Guid>();
                                                    foreach (string sectionId in item.linkedSection)
                                                    {
                                                        if (sectionId != null)
                                                            pickerItem.LinkedSectionId.Add(Guid.Parse(sectionId));
                                                    }
                                                }

                                                // Items keep the order of the option list, which the
                                                // saved index below depends on.
                                                pickerItemCollection.Add(pickerItem);
                                            }

                                            ((CustomPicker)field).ItemsSource = pickerItemCollection;

                                            // A saved drop-down answer is an item index: "2"
                                            // selects the third item. A value that is not an
                                            // integer makes int.Parse throw.
                                            if (viewModel.Value != null)
                                                ((CustomPicker)field).SelectedIndex = int.Parse(viewModel.Value);
                                        }
                                    }
                                    else
                                    {
                                        // The option string is read as the id of a stored list; a
                                        // value that is not a GUID throws.
                                        Guid? optionListId = Guid.Parse(optionListProperties.optionString);

                                        // Reads every list item from the local database and keeps
                                        // those of this list, sorted by text, so the display order
                                        // is alphabetical rather than stored.
                                        List<ListItem> listItems = App.Database.ListItems.GetAllAsync().Result;
                                        listItems = listItems.Where(l => l.ListId.Equals(optionListId))
                                            .OrderBy(l => l.Text)
                                            .ToList();

                                        // The item collection is used only by drop-down lists and
                                        // the split saved values only by checkboxes; the other
                                        // types leave them empty.
                                        List<PickerItem> pickerItemCollection = new List<PickerItem>();
                                        List<string> viewModelSplited = new List<string>();
                                        // Same quote stripping and splitting as the inline branch:
                                        // ["a","b"] gives "a" and "b".
                                        if (code.ToLower().Equals("checkbox"))
                                            if (viewModel.Value != null)
                                                viewModelSplited.AddRange(viewModel.Value.Replace("\"", "").Substring(1, viewModel.Value.Replace("\"", "").Length - 2).Split(","));

                                        // One pass builds the control for whichever of the three
                                        // option types the question has; any other code adds
                                        // nothing.
                                        foreach (var item in listItems)
                                        {
                                            if (code.ToLower().Equals("checkbox"))
                                            {
                                                // Same row layout as the inline branch, but the
                                                // title label gets no text color here.
                                                var itemLayout = new StackLayout
                                                {
                                                    Orientation = StackOrientation.Horizontal,
                                                    Spacing = 5
                                                };

                                                // This first state is replaced below whenever a
                                                // saved answer exists.
                                                bool isChecked = false;
                                                if (viewModel.Value != null)
                                                    isChecked = item.Value.Equals(viewModel.Value);

                                                CustomCheckBox checkbox = new CustomCheckBox(viewModel)
                                                {
                                                    Value = item.Value,
                                                    Text = item.Text,
                                                    IsChecked = isChecked
                                                };
                                                // Binding is set before the saved state is applied,
                                                // as in the inline branch.
                                                checkbox.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");

                                                // Checked only if the item's value is among the
                                                // split saved values.
                                                if (viewModel.Value != null)
                                                    checkbox.IsChecked = viewModelSplited.Contains(checkbox.Value.ToString());

                                                itemLayout.Children.Add(checkbox);

                                                // The label shows the item text next to its
                                                // checkbox.
                                                Label title = new Label();
                                                title.Text = item.Text;
                                                title.VerticalTextAlignment = TextAlignment.Center;
                                                title.HorizontalTextAlignment = TextAlignment.Start;
                                                title.VerticalOptions = new LayoutOptions(LayoutAlignment.Center, false);

                                                itemLayout.Children.Add(title);

                                                ((StackLayout)field).Children.Add(itemLayout);
                                            }
                                            else if (code.ToLower().Equals("radiobutton"))
                                            {
                                                // Initial state from comparing the item value with
                                                // the saved value.
                                                var isChecked = false;
                                                if (viewModel.Value != null)
                                                    isChecked = item.Value.Equals(viewModel.Value);

                                                // Shares the question-and-section group name with
                                                // the other buttons of this question.
                                                CustomRadioButton radioButton = new CustomRadioButton
                                                {
                                                    Content = item.Text,
                                                    Value = item.Value,
                                                    GroupName = viewModel.Question.Id + viewModel.Question.FormSectionId.ToString(),
                                                    IsChecked = isChecked,
                                                    TextColor = Color.Black
                                                };
                                                // Enabled state follows the view model.
                                                radioButton.SetBinding(VisualElement.IsEnabledProperty, "IsEnabled");
                                                // A saved answer is compared again as strings, and
                                                // that result sets the final checked state.
                                                if (viewModel.Value != null)
                                                    radioButton.IsChecked = radioButton.Value.ToString() == viewModel.Value;
                                                ((StackLayout)field).Children.Add(radioButton);
                                            }
                                            else if (code.ToLower().Equals("dropdownlist"))
                                            {
                                                // Stored-list items become picker items with no
                                                // linked sections, unlike inline options.
                                                PickerItem pickerItem = new PickerItem
                                                {
                                                    Name = item.Text,
                                                    Id = item.Value
                                                };
                                                // Items are collected here and assigned to the
                                                // picker once the loop ends.
                                                pickerItemCollection.Add(pickerItem);
                                            }
                                        }

                                        // After the loop the sorted items are assigned, and a
                                        // saved answer selects by index, as in the inline branch.
                                        if (code.ToLower().Equals("dropdownlist"))
                                        {
                                            ((CustomPicker)field).ItemsSource = pickerItemCollection;
                                            // The index refers to the alphabetical order built
                                            // above.
                                            if (viewModel.Value != null)
                                                ((CustomPicker)field).SelectedIndex = int.Parse(viewModel.Value);
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                    // Any failure here, from JSON, GUID or index parsing or a
                                    // wrong cast, reaches the caller.
                                    throw;
                                }
                                break;
                            // The value holds rich-text JSON as an escaped, quoted string; after
                            // unescaping, its blocks are turned into paragraph views.
                            case "text":
                                try
                                {
                                    // Two backslashes before n mark a line break; they are parked
                                    // in a placeholder because the step that removes backslashes
                                    // would break them.
                                    p.Value = p.Value.Replace("\\\\n", "{linebreak}");
                                    // Three backslashes in a row are parked the same way so that
                                    // one literal backslash survives.
                                    p.Value = p.Value.Replace("\\\\\\", "{//}");
                                    // Removes every remaining backslash, turning \" into a plain
                                    // quote: "{\"blocks\":[]}" becomes "{"blocks":[]}".
                                    p.Value = p.Value.Replace("\\", "");
                                    // Restores the parked sequence as one backslash.
                                    p.Value = p.Value.Replace("{//}", "\\");
                                    // Restores line breaks as backslash-n, which the JSON parser
                                    // then reads as a newline character.
                                    p.Value = p.Value.Replace("{linebreak}", "\\n");
                                    // Drops the first and last characters, the quotes around the
                                    // string: "{"blocks":[]}" becomes {"blocks":[]}.
                                    p.Value = p.Value.Substring(1, p.Value.Length - 2);

                                    // The unescaped JSON is read as a document with blocks and an
                                    // entity map.
                                    Text richText = JsonConvert.DeserializeObject<Text>(p.Value);

                                    // Each block becomes one view appended in order; blocks with
                                    // entity ranges also get the entity map.
                                    foreach (var block in richText.blocks)
                                    {
                                        if (block.entityRanges != null && block.entityRanges.Count > 0)
                                            ((StackLayout)field).Children.Add(ParagraphHelper.parseBlockToText(block, richText.entityMap));
                                        else
                                            ((StackLayout)field).Children.Add(ParagraphHelper.parseBlockToText(block));
                                    }
                                }
                                catch (Exception)
                                {

                                }
                                // Any error above is dropped, so the paragraph keeps whichever
                                // blocks were added before the failure, or stays empty.
                                break;
                            case "treelist":
                                // The tree list id arrives as a quoted JSON string, so every quote
                                // is removed before use.
                                string listTreeId = p.Value.Replace("\"", "");

                                ((TreePicker)field).SetBinding(TreePicker.SelectedItemValueProperty, "Value");

                                ((TreePicker)field).ListTreeId = listTreeId;
                                break;
                            // Only "true" in any letter case turns the flag on; the question id
                            // and the view model's IsFilter are passed along with it.
                            case "originofinformation":
                                ((TreePicker)field).OriginOfInformation = (p.Value.ToLower() == "true");
                                ((TreePicker)field).QuestionId = viewModel.Question.Id;
                                ((TreePicker)field).IsFilter = viewModel.IsFilter;
                                break;
                            // Location and topic properties are accepted here and change nothing.
                            case "location":
                                break;
                            case "topic":
                                break;
                            case "currency":
                                // The code is looked up with its quotes removed; a code not in
                                // Tools.currencySymbols leaves the symbol unchanged, but both
                                // dividers are set either way.
                                if (Tools.currencySymbols.ContainsKey(p.Value.Replace("\"","")))
                                    ((CustomCurrency)field).Symbol = Tools.currencySymbols[p.Value.Replace("\"", "")];

                                ((CustomCurrency)field).Divider = ",";
                                ((CustomCurrency)field).DecimalDivider = ".";
                                break;
                            case "weight":
                                // Same lookup against Tools.weightSymbols; the divider is set even
                                // when no symbol matches.
                                if (Tools.weightSymbols.ContainsKey(p.Value.Replace("\"", "")))
                                    ((CustomWeight)field).Symbol = Tools.weightSymbols[p.Value.Replace("\"", "")];

                                ((CustomWeight)field).Divider = ",";
                                break;
                            // Only "true" in any letter case allows selecting more than one file.
                            case "multipleanswers":
                                ((CustomFilePicker)field).isMultiPicker = p.Value.ToLower().Equals("true");
                                break;
                        }
                    }
                }

                // Runs after every property has been applied, and only when the user table was
                // loaded at the start.
                if (code.ToLower().Equals("userpicker") && userList != null)
                {
                    // Each user becomes a picker item whose Id and Value are both the user id,
                    // sorted by name for display.
                    List<PickerItem> pickerItemCollection = userList.Select(u => new PickerItem
                    {
                        Id = u.Id,
                        Value = u.Id,
                        Name = u.Name
                    })
                    .OrderBy(u => u.Name)
                    .ToList();

                    ((CustomPickerSearch)field).ItemsSource = pickerItemCollection;

                    // A saved answer is a user id, matched regardless of case: "ABC" finds the
                    // user with id "abc".
                    if (viewModel.Value != null)
                    {
                        // When no user matches, nothing is selected and the picker shows no
                        // choice.
                        var user = pickerItemCollection.Find(u => u.Id.ToLower() == viewModel.Value.ToLower());
                        // The selected item and value get the id, and the selected name gets the
                        // user's name.
                        if (user != null)
                        {
                            ((CustomPickerSearch)field).SelectedItem = user.Id.ToString();
                            ((CustomPickerSearch)field).SelectedItemValue = user.Id.ToString();
                            ((CustomPickerSearch)field).SelectedItemName = user.Name.ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged, so the failure reaches BuildQuestionField and then its
                // caller.
                throw;
            }
        }


    }
}
