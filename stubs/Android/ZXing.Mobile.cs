// Stands in for ZXing.Net.Mobile (the camera barcode scanner); ZXing.Result comes from ZXing.Net.
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Runtime;

namespace ZXing.Mobile
{
    public class MobileBarcodeScanner
    {
        public static Application Application { get; private set; }
        public static void Initialize(Application app) { Application = app; }

        // What the camera read, or null when the person backs out.
        public Task<ZXing.Result> Scan() { return Host.Current.Scan(); }
    }
}

namespace ZXing.Net.Mobile.Android
{
    public static class PermissionsHandler
    {
        // The scanner asks for no permission of its own, so no answer waits here.
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
    }
}
