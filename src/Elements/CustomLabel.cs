/*
 * Label that adds a one-way bindable LetterSpacing float, defaulting to 0.
 */
using Xamarin.Forms;

namespace MitaDex.Elements
{
    public class CustomLabel : Label
    {
        /// <summary>
        /// Stores the value on the bindable object only; this class itself applies nothing with it.
        /// </summary>
        public static BindableProperty LetterSpacingProperty =
            BindableProperty.Create(
                nameof(LetterSpacing),
                typeof(float),
                typeof(CustomLabel),
                default(float),
                BindingMode.OneWay);

        public float LetterSpacing
        {
            get { return (float)GetValue(LetterSpacingProperty); }
            set { SetValue(LetterSpacingProperty, value); }
        }

        public CustomLabel() { }
    }
}
