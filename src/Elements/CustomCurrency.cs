using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace MitaDex.Elements
{
    /// <summary>
    /// Entry for an amount of money. Value holds the amount in cents as digits; the text shows it
    /// with the symbol, the thousands Divider and the DecimalDivider. Editing shows bare digits;
    /// leaving the field clamps the amount to MinValue and MaxValue.
    /// </summary>
    public class CustomCurrency : CustomEntry
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(string), typeof(CustomCurrency), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((CustomCurrency)bindable).ShowValue());

        private string _symbol = "";
        private string _divider = "";
        private string _decimalDivider = ",";

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public long? MaxValue { get; set; } = long.MaxValue;

        public long? MinValue { get; set; } = long.MinValue;

        public string Symbol { get => _symbol; set { _symbol = value; ShowValue(); } }

        public string Divider { get => _divider; set { _divider = value; ShowValue(); } }

        public string DecimalDivider { get => _decimalDivider; set { _decimalDivider = value; ShowValue(); } }

        public CustomCurrency()
        {
            Keyboard = Keyboard.Numeric;
            Focused += (sender, e) => Text = Value;
            Unfocused += (sender, e) =>
            {
                if (long.TryParse(Regex.Replace(Text ?? "", "[^0-9]", ""), out long cents))
                    Value = Math.Max(MinValue ?? long.MinValue, Math.Min(MaxValue ?? long.MaxValue, cents)).ToString();
                ShowValue();
            };
        }

        private void ShowValue()
        {
            if (!long.TryParse(Value, out long cents))
            {
                Text = null;
                return;
            }
            var units = string.Format(CultureInfo.InvariantCulture, "{0:#,##0}", cents / 100).Replace(",", Divider);
            Text = $"{Symbol} {units}{DecimalDivider}{cents % 100:00}".Trim();
        }
    }
}
