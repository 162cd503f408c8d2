// Stand-in for ZXing.Net.Mobile's scanner (not served by any registry): the camera reads what the
// person types at the phone's prompt.
using System.Threading.Tasks;
using StandIns;
using ZXing;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        public bool UseCustomOverlay { get; set; }

        /// <summary>Null when the person cancels.</summary>
        public Task<Result> Scan()
        {
            var text = Handset.Ask("Scan: the text of the code the camera reads");
            return Task.FromResult(string.IsNullOrEmpty(text) ? null : new Result(text, null, null, BarcodeFormat.QR_CODE));
        }
    }
}
