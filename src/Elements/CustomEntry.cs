/*
 * Declares five bindable properties for the border, inner background, shadow and padding. The
 * class itself only stores and returns them. Each uses the usual pattern: a static
 * BindableProperty plus a CLR wrapper that casts the stored object back to its type.
 */
using Xamarin.Forms;

namespace MitaDex.Elements
{
    /// <summary>
    /// Entry with its own frame: inner background, border, shadow and padding, which the platform
    /// renderer draws.
    /// </summary>
    public class CustomEntry : Entry
    {
        /// <summary>
        /// Defaults when nothing is set: Color.Default for both colours, BorderWidth 0, HasShadow
        /// false and a zero Thickness for Padding.
        /// </summary>
        public static readonly BindableProperty InnerBackgroundColorProperty = BindableProperty.Create(nameof(InnerBackgroundColor), typeof(Color), typeof(CustomEntry), Color.Default);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CustomEntry), Color.Default);
        /// <summary>
        /// BorderWidth is an int, so only whole units can be given.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(int), typeof(CustomEntry), 0);
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(CustomEntry), false);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(CustomEntry), default(Thickness));

        public Color InnerBackgroundColor
        {
            get => (Color)GetValue(InnerBackgroundColorProperty);
            set => SetValue(InnerBackgroundColorProperty, value);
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

        public bool HasShadow
        {
            get => (bool)GetValue(HasShadowProperty);
            set => SetValue(HasShadowProperty, value);
        }

        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }
    }
}
