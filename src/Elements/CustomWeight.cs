/*
 * Numeric entry for whole weights. Value holds the bare digits and is two-way bindable, while Text
 * shows them grouped with Divider and followed by Symbol. Focusing strips Text to digits for
 * editing. Leaving the field parses the digits, clamps them to MinValue and MaxValue, then writes
 * Value and the formatted Text. The shared isInternalEvent flag stops the Value callback from
 * reformatting Text while the control writes Value itself. Changing Symbol or Divider from outside
 * reformats the current Value.
 */
using MitaDex.Resources;
using System;
using System.Globalization;
using Xamarin.Forms;
using System.Text.RegularExpressions;

namespace MitaDex.Elements
{
    public class CustomWeight: CustomEntry
    {
        /// <summary>
        /// The defaults span the whole long range, so clamping does nothing unless bounds are
        /// bound; a null bound skips its check.
        /// </summary>
        public static BindableProperty MinValueProperty = BindableProperty.Create(nameof(MinValue), typeof(long?), typeof(CustomWeight), (long?)Int64.MinValue, BindingMode.OneWay);
        public static BindableProperty MaxValueProperty = BindableProperty.Create(nameof(MaxValue), typeof(long?), typeof(CustomWeight), (long?)Int64.MaxValue, BindingMode.OneWay);
        public static BindableProperty SymbolProperty = BindableProperty.Create(nameof(Symbol), typeof(string), typeof(CustomWeight), "", BindingMode.OneWay, null, (bindable, value, newValue) =>
        {
            if (!(bindable as CustomWeight).isInternalEvent)
            {
                if ((bindable as CustomWeight).Value != null)
                {
                    (bindable as CustomWeight).Text = (bindable as CustomWeight).formatToWeight((bindable as CustomWeight).Value);
                }
            }
        });
        /// <summary>
        /// With Divider null, the Replace in formatToWeight removes the commas, so "1234567" shows
        /// as "1234567 kg".
        /// </summary>
        public static BindableProperty DividerProperty = BindableProperty.Create(nameof(Divider), typeof(string), typeof(CustomWeight), null, BindingMode.OneWay, null, (bindable, value, newValue) =>
        {
            if (!(bindable as CustomWeight).isInternalEvent)
            {
                if ((bindable as CustomWeight).Value != null)
                {
                    (bindable as CustomWeight).Text = (bindable as CustomWeight).formatToWeight((bindable as CustomWeight).Value);
                }
            }
        });

        /// <summary>
        /// An outside change to Value reformats Text, for example "2500" with Divider "." and
        /// Symbol "kg" becomes "2.500 kg".
        /// </summary>
        public static BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(string), typeof(CustomWeight), null, BindingMode.TwoWay, null, (bindable, value, newValue) =>
        {
            if (!(bindable as CustomWeight).isInternalEvent)
            {
                (bindable as CustomWeight).Text = (bindable as CustomWeight).formatToWeight(newValue as string);
            }
        });

        public long? MinValue
        {
            get => (long?)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }
        public long? MaxValue
        {
            get => (long?)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }
        public string Symbol
        {
            get => (string)GetValue(SymbolProperty);
            set => SetValue(SymbolProperty, value);
        }
        public string Divider
        {
            get => (string)GetValue(DividerProperty);
            set => SetValue(DividerProperty, value);
        }
        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Set only around the control's own writes to Value, so the property callbacks above leave
        /// Text alone.
        /// </summary>
        public bool isInternalEvent = false;

        public CustomWeight()
        {
            Keyboard = Keyboard.Numeric;
            Unfocused += validateEntryValue;
            Focused += RemoveEntrySymbols;
        }
        protected void validateEntryValue(object source, EventArgs eventArgs)
        {
            if (!String.IsNullOrEmpty(Text))
            {
                long TextNumber = 0;
                // Dropping every non-digit also drops a minus sign, so parsed entries are never
                // negative.
                string filterString = Regex.Replace(Text, "[^0-9]", "");
                filterString = String.IsNullOrEmpty(Symbol) ? filterString : filterString.Replace(Symbol, "");
                filterString = String.IsNullOrEmpty(Divider) ? filterString : filterString.Replace(Divider, "");

                // Digits that overflow a long fail here, so Text is cleared, and Value with it
                // below.
                if (Int64.TryParse(filterString, out TextNumber))
                {
                    // The check is on the parsed number, e.g. 7000 with MaxValue 5000 becomes
                    // "5000". MinValue is checked second, so it wins if the bounds cross.
                    if (MaxValue != null) filterString = TextNumber > MaxValue ? MaxValue.ToString() : filterString;
                    if (MinValue != null) filterString = TextNumber < MinValue ? MinValue.ToString() : filterString;


                    // Value takes the raw digits, then Text gets the formatted form, e.g.
                    // "1234567" with Divider "." and Symbol "kg" becomes "1.234.567 kg".
                    isInternalEvent = true;
                    Value = Regex.Replace(filterString, "[^0-9]", "");
                    isInternalEvent = false;
                    // Text is written after the flag is cleared; setting Text does not pass
                    // through the Value callback.
                    Text = formatToWeight(filterString);
                }
                else Text = null;
            }
            else Text = null;

            // An emptied field empties Value too; isInternalEvent keeps Text as it is.
            if (Text == null)
            {
                isInternalEvent = true;
                Value = null;
                isInternalEvent = false;
            }
        }
        /// <summary>
        /// Runs on focus, so "1.234.567 kg" becomes "1234567" for editing, and Unfocused formats it
        /// again.
        /// </summary>
        protected void RemoveEntrySymbols(object source, EventArgs eventArgs)
        {
            if (!String.IsNullOrEmpty(Text))
            {
                Text = Regex.Replace(Text, "[^0-9]", "");
            }
            else Text = null;
        }

        public string formatToWeight(string text)
        {
            // Convert.ToInt64 turns a null string into 0 and throws on non-numeric text. The
            // invariant culture groups with commas, which Divider then replaces.
            text = String.Format(CultureInfo.InvariantCulture, "{0:#,##0}", Convert.ToInt64(text));
            text = text.Replace(",", Divider);
            // The space is always added, so an empty Symbol leaves a trailing space.
            text = text + " " + Symbol;

            return text;
        }

    }
}
