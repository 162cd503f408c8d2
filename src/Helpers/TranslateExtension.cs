using MitaDex.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MitaDex.Helpers
{
    /// <summary>
    /// {hlp:Translate Text=Key} gives the translated text of Key in the current culture.
    /// </summary>
    [ContentProperty(nameof(Text))]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return Text == null ? null : Translation.ResourceManager.GetString(Text, Translation.Culture) ?? Text;
        }
    }
}
