using Xamarin.Forms;

namespace MitaDex.Effects
{
    public class StatusBarEffect : RoutingEffect
    {
        public StatusBarEffect() : base("Renbelix.StatusBarEffect")
        {
        }
    }
}
