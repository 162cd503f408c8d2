// Stand-in for SignaturePad.Forms (not served by any registry): a pad that the person signs by
// tapping it and typing the points of the stroke at the phone's prompt ("x,y x,y ..."); the image
// is drawn with SkiaSharp.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SkiaSharp;
using StandIns;
using Xamarin.Forms;

namespace SignaturePad.Forms
{
    public enum SignatureImageFormat { Png }

    public class SignaturePadView : ContentView
    {
        public SignaturePadView()
        {
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(Sign) });
        }

        public float StrokeWidth { get; set; }

        public Color StrokeColor { get; set; }

        public string CaptionText { get; set; }

        public string ClearText { get; set; }

        /// <summary>The strokes drawn so far, each a list of points.</summary>
        public List<List<SKPoint>> Strokes { get; } = new List<List<SKPoint>>();

        public bool IsBlank => Strokes.Count == 0;

        private void Sign()
        {
            if (!IsEnabled)
                return;
            var points = Handset.Ask("Sign: the points of a stroke, x,y x,y ...")?
                .Split(' ', System.StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(','))
                .Select(p => new SKPoint(float.Parse(p[0]), float.Parse(p[1])))
                .ToList();
            if (points?.Count > 0)
                Strokes.Add(points);
        }

        /// <summary>A PNG of the strokes on white, or null while the pad is blank.</summary>
        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format)
        {
            if (IsBlank)
                return Task.FromResult<Stream>(null);

            using var bitmap = new SKBitmap((int)WidthRequest, (int)HeightRequest);
            using var canvas = new SKCanvas(bitmap);
            using var paint = new SKPaint
            {
                Color = new SKColor((byte)(StrokeColor.R * 255), (byte)(StrokeColor.G * 255), (byte)(StrokeColor.B * 255)),
                StrokeWidth = StrokeWidth,
                IsAntialias = true,
                Style = SKPaintStyle.Stroke
            };
            canvas.Clear(SKColors.White);
            foreach (var stroke in Strokes)
                canvas.DrawPoints(stroke.Count == 1 ? SKPointMode.Points : SKPointMode.Polygon, stroke.ToArray(), paint);

            var stream = new MemoryStream();
            bitmap.Encode(stream, SKEncodedImageFormat.Png, 100);
            stream.Position = 0;
            return Task.FromResult<Stream>(stream);
        }
    }
}
