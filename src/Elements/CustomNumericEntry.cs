/*
 * Numeric-keyboard entry that, on losing focus, clamps its text to MinValue and MaxValue and
 * clears text that does not parse as a long.
 */
using System;
using Xamarin.Forms;

namespace MitaDex.Elements
{
    public class CustomNumericEntry : CustomEntry
    {
        /// <summary>
        /// Defaults to the full long range, so without set bounds any parsable value stays as
        /// typed.
        /// </summary>
        public static BindableProperty MinValueProperty =
            BindableProperty.Create(
                nameof(MinValue),
                typeof(long?),
                typeof(CustomNumericEntry),
                Int64.MinValue,
                BindingMode.OneWay);
        
        public static BindableProperty MaxValueProperty =
            BindableProperty.Create(
                nameof(MaxValue),
                typeof(long?),
                typeof(CustomNumericEntry),
                Int64.MaxValue,
                BindingMode.OneWay);

        public long? MinValue
        {
            get { return (long?)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public long? MaxValue
        {
            get { return (long?)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public CustomNumericEntry() : base()
        {
            Keyboard = Keyboard.Numeric;
            this.Unfocused += validateEntryValue;
        }

        protected void validateEntryValue(object source, EventArgs eventArgs)
        {
            // Text that fails to parse, such as empty text, "12.5" or a value beyond the long
            // range, is cleared to null.
            if (Int64.TryParse(Text, out long value))
            {
                // Comparing with a null bound is false, so a null MinValue or MaxValue skips that
                // clamp. Example: MaxValue 100 turns "250" into "100".
                if (value > MaxValue)
                    Text = MaxValue.ToString();

                if (value < MinValue)
                    Text = MinValue.ToString();
            }
            else
                Text = null;
        }
    }
}
