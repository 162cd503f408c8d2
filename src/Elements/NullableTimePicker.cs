/*
 * Time changes are mirrored into NullableTime through PropertyChanged. Each NullableTime change is
 * copied into Time and into TimeReturn, its "HH:mm" text. TimeReturn is the property bound
 * two-way, while NullableTime uses the default binding mode.
 */
using System;
using Xamarin.Forms;

namespace MitaDex.Elements
{
    /// <summary>
    /// TimePicker whose time stays empty until one is chosen; TimeReturn gives it as "HH:mm".
    /// </summary>
    public class NullableTimePicker : TimePicker
    {
        public static readonly BindableProperty NullableTimeProperty = BindableProperty.Create(nameof(NullableTime), typeof(TimeSpan?), typeof(NullableTimePicker), null,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var picker = (NullableTimePicker)bindable;
                if (newValue is TimeSpan time)
                    picker.Time = time;
                // Example: 9 h 5 min gives "09:05" and null gives null. In a TimeSpan format, hh
                // is the hours part only, so any days in a span of a day or more are dropped.
                picker.TimeReturn = ((TimeSpan?)newValue)?.ToString(@"hh\:mm");
            });

        /// <summary>
        /// Written only from NullableTime's callback; setting TimeReturn directly changes neither
        /// Time nor NullableTime.
        /// </summary>
        public static readonly BindableProperty TimeReturnProperty = BindableProperty.Create(nameof(TimeReturn), typeof(string), typeof(NullableTimePicker), null, BindingMode.TwoWay);

        public TimeSpan? NullableTime
        {
            get => (TimeSpan?)GetValue(NullableTimeProperty);
            set => SetValue(NullableTimeProperty, value);
        }

        public string TimeReturn
        {
            get => (string)GetValue(TimeReturnProperty);
            set => SetValue(TimeReturnProperty, value);
        }

        public Color BorderColor { get; set; }

        public int BorderWidth { get; set; }

        public int CornerRadius { get; set; }

        public NullableTimePicker()
        {
            PropertyChanged += (sender, e) =>
            {
                // Only a change of Time counts, so reselecting the time already shown keeps
                // NullableTime null. Setting NullableTime sets Time, which sets NullableTime back
                // to the same value and so stops the loop.
                if (e.PropertyName == nameof(Time))
                    NullableTime = Time;
            };
        }
    }
}
