/*
 * DateTime and the two inner pickers are kept in step both ways. Setting DateTime pushes its date
 * part and time of day into the pickers, and a change in either picker writes their sum back to
 * DateTime. The _showing flag breaks the loop between the two directions. Until either side
 * changes, DateTime stays default(DateTime) while the pickers show their own initial values.
 */
using System;
using Xamarin.Forms;

namespace MitaDex.Elements
{
    /// <summary>
    /// A date and a time picker side by side; DateTime is their sum once either is chosen.
    /// </summary>
    public class CustomDateTimePicker : StackLayout
    {
        public static readonly BindableProperty DateTimeProperty = BindableProperty.Create(nameof(DateTime), typeof(DateTime), typeof(CustomDateTimePicker), default(DateTime), BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                // Shown in the two pickers once: their changes here do not set DateTime again.
                var picker = (CustomDateTimePicker)bindable;
                picker._showing = true;
                picker._date.Date = ((DateTime)newValue).Date;
                picker._time.Time = ((DateTime)newValue).TimeOfDay;
                picker._showing = false;
            });

        /// <summary>
        /// True only while propertyChanged copies a new DateTime into the pickers; the picker
        /// handlers check it and skip their write-back.
        /// </summary>
        private bool _showing;

        private readonly DatePicker _date = new DatePicker();
        private readonly TimePicker _time = new TimePicker();

        public DateTime DateTime
        {
            get => (DateTime)GetValue(DateTimeProperty);
            set => SetValue(DateTimeProperty, value);
        }

        public Color BorderColor { get; set; }

        public int BorderWidth { get; set; }

        public int CornerRadius { get; set; }

        public CustomDateTimePicker()
        {
            Orientation = StackOrientation.Horizontal;
            Children.Add(_date);
            Children.Add(_time);
            // Example: a picked day (its Date is at midnight) plus a time picker on 14:30 gives
            // that day at 14:30.
            _date.DateSelected += (sender, e) =>
            {
                if (!_showing)
                    DateTime = _date.Date + _time.Time;
            };
            // Time changes are caught through PropertyChanged, filtered by the property name,
            // because only the date picker is subscribed through a selection event here.
            _time.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(TimePicker.Time) && !_showing)
                    DateTime = _date.Date + _time.Time;
            };
        }
    }
}
