// Stand-in for Xamarin.Forms.Maps (no map renderer here): a map view that holds its pins; the
// phone shows them as text.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public class MapSpan
    {
        /// <summary>
        /// This stub drops the two degree spans and keeps only the center, whereas the
        /// Xamarin.Forms.Maps MapSpan also keeps them as LatitudeDegrees and LongitudeDegrees.
        /// </summary>
        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
        }

        public Position Center { get; }
    }

    public class Pin
    {
        public Position Position { get; set; }

        public string Label { get; set; }
    }

    public class Map : View
    {
        public Map(MapSpan region) { VisibleRegion = region; }

        public MapSpan VisibleRegion { get; }

        public IList<Pin> Pins { get; } = new List<Pin>();

        public bool HasScrollEnabled { get; set; }

        public bool HasZoomEnabled { get; set; }
    }
}
