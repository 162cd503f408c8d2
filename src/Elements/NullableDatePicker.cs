using System;
using Xamarin.Forms;

namespace MitaDex.Elements
{
    /// <summary>
    /// DatePicker whose date stays empty until one is chosen.
    /// </summary>
    public class NullableDatePicker : DatePicker
    {
        /// <summary>
        /// The inherited Date and NullableDate are kept in step. A non-null NullableDate is copied
        /// into Date, and each DateSelected writes the new date back into NullableDate, which is
        /// two-way bound to the view model.
        /// </summary>
        public static readonly BindableProperty NullableDateProperty = BindableProperty.Create(nameof(NullableDate), typeof(DateTime?), typeof(NullableDatePicker), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                // Setting NullableDate to null leaves Date unchanged, so the picker keeps showing
                // its last date.
                if (newValue is DateTime date)
                    ((NullableDatePicker)bindable).Date = date;
            });

        public DateTime? NullableDate
        {
            get => (DateTime?)GetValue(NullableDateProperty);
            set => SetValue(NullableDateProperty, value);
        }

        public Color BorderColor { get; set; }

        public int BorderWidth { get; set; }

        public int CornerRadius { get; set; }

        public NullableDatePicker()
        {
            // DateSelected is raised only when Date actually changes, so picking the date already
            // shown leaves NullableDate null.
            DateSelected += (sender, e) => NullableDate = e.NewDate;
        }
    }
}
