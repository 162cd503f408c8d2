/*
 * Routing effect resolved by the id "Effects.StatusBarEffect", carrying a BackgroundColor value
 * with it.
 */
using Xamarin.Forms;

namespace MitaDex.Effects
{
    public class StatusBarEffect : RoutingEffect
    {
        public Color BackgroundColor { get; set; }
        public StatusBarEffect() : base($"Effects.{nameof(StatusBarEffect)}")
        {
        }
    }
}
