/*
 * Span drawn as an underlined blue link that opens its Url with the platform launcher when tapped.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MitaDex.Elements{
    public class HyperlinkSpan : Span
    {
        public static readonly BindableProperty UrlProperty =
            BindableProperty.Create(
                propertyName: "Url",
                returnType: typeof(string),
                declaringType: typeof(HyperlinkSpan));

        public string Url
        {
            get => (string)GetValue(UrlProperty);
            set => SetValue(UrlProperty, value);
        }

        public HyperlinkSpan()
        {
            TextDecorations = TextDecorations.Underline;
            TextColor = Color.Blue;

            // Url is read at tap time, so a value bound after construction is the one opened.
            GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(async () => await Launcher.OpenAsync(Url))}
                );
        }

    }
}
