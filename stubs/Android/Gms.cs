// Stands in for Google Play services the app uses: availability, GCM, instance ids and maps
// (a map keeps its markers and camera; the device shows them).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    // The stand-in is the services, so they are there.
    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
        public virtual int IsGooglePlayServicesAvailable(Context context) { return ConnectionResult.Success; }
        /// <summary>
        /// Always false in this stub; the real method is true for codes a person can fix, such as
        /// services missing or out of date.
        /// </summary>
        public virtual bool IsUserResolvableError(int errorCode) { return false; }
    }
}

namespace Android.Gms.Gcm
{
    public abstract class GcmListenerService : Service
    {
        public virtual void OnMessageReceived(string from, Bundle data) { }
    }

    public class GcmPubSub : Java.Lang.Object
    {
        static readonly GcmPubSub instance = new GcmPubSub();

        public static GcmPubSub GetInstance(Context context) { return instance; }
        /// <summary>
        /// Does nothing here; the real call blocks while it subscribes the token to the topic, and
        /// throws if that fails.
        /// </summary>
        public void Subscribe(string registrationToken, string topic, Bundle extras) { }
    }

    public static class GoogleCloudMessaging
    {
        public const string InstanceIdScope = "GCM";
    }
}

namespace Android.Gms.Iid
{
    public class InstanceID : Java.Lang.Object
    {
        readonly Context context;
        InstanceID(Context context) { this.context = context; }
        public static InstanceID GetInstance(Context context) { return new InstanceID(context); }
        public string GetToken(string authorizedEntity, string scope, Bundle extras) { return Host.Current.GetInstanceIdToken(context, authorizedEntity, scope); }
    }

    public abstract class InstanceIDListenerService : Service
    {
        public virtual void OnTokenRefresh() { }
    }
}

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class GoogleMapOptions : Java.Lang.Object { }

    public class CameraUpdate : Java.Lang.Object
    {
        readonly Func<CameraPosition, CameraPosition> apply;
        internal CameraUpdate(Func<CameraPosition, CameraPosition> apply) { this.apply = apply; }
        internal CameraPosition Apply(CameraPosition from) { return apply(from); }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition) { return new CameraUpdate(c => cameraPosition); }
        public static CameraUpdate NewLatLng(LatLng latLng) { return new CameraUpdate(c => new CameraPosition(latLng, c.Zoom)); }
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) { return new CameraUpdate(c => new CameraPosition(latLng, zoom)); }
        /// <summary>
        /// Unclamped here; the real map keeps zoom between its minimum and maximum levels.
        /// </summary>
        public static CameraUpdate ZoomBy(float amount) { return new CameraUpdate(c => new CameraPosition(c.Target, c.Zoom + amount)); }
        public static CameraUpdate ZoomIn() { return ZoomBy(1); }

        // The bounds' centre; no screen is measured here, so the zoom stays.
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) { return new CameraUpdate(c => new CameraPosition(bounds.Center, c.Zoom)); }
        /// <summary>
        /// Width and height are dropped too; the real update uses them to fit the bounds.
        /// </summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int width, int height, int padding) { return NewLatLngBounds(bounds, padding); }
    }

    public class UiSettings : Java.Lang.Object
    {
        public bool RotateGesturesEnabled { get; set; } = true;
        public bool ScrollGesturesEnabled { get; set; } = true;
        public bool TiltGesturesEnabled { get; set; } = true;
        public bool ZoomGesturesEnabled { get; set; } = true;

        public void SetAllGesturesEnabled(bool enabled)
        {
            RotateGesturesEnabled = ScrollGesturesEnabled = TiltGesturesEnabled = ZoomGesturesEnabled = enabled;
        }
    }

    public class GoogleMap : Java.Lang.Object
    {
        readonly List<Marker> markers = new List<Marker>();
        IOnCameraChangeListener cameraListener;

        public IReadOnlyList<Marker> Markers { get { return markers; } }
        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2);
        public UiSettings UiSettings { get; } = new UiSettings();
        public IOnMapLoadedCallback MapLoadedCallback { get; private set; }

        public event EventHandler<CameraChangeEventArgs> CameraChange;
        public event EventHandler<MarkerDragEndEventArgs> MarkerDragEnd;

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(this, options);
            markers.Add(marker);
            return marker;
        }

        internal void Remove(Marker marker) { markers.Remove(marker); }
        public void Clear() { markers.Clear(); }

        // The camera moves, then the listeners hear where it is.
        public void MoveCamera(CameraUpdate update)
        {
            CameraPosition = update.Apply(CameraPosition);
            cameraListener?.OnCameraChange(CameraPosition);
            CameraChange?.Invoke(this, new CameraChangeEventArgs(CameraPosition));
        }

        public void AnimateCamera(CameraUpdate update) { MoveCamera(update); }

        /// <summary>
        /// Instant here, with OnFinish called before this returns; the real map animates over the
        /// duration and calls back later.
        /// </summary>
        public void AnimateCamera(CameraUpdate update, int durationMs, ICancelableCallback callback)
        {
            MoveCamera(update);
            callback?.OnFinish();
        }

        public void SetOnCameraChangeListener(IOnCameraChangeListener listener) { cameraListener = listener; }
        // The map has nothing to fetch, so it is loaded as soon as the main thread gets to it.
        public void SetOnMapLoadedCallback(IOnMapLoadedCallback callback) { MapLoadedCallback = callback; if (callback != null) Host.Current.Post(callback.OnMapLoaded); }

        public interface IOnCameraChangeListener { void OnCameraChange(CameraPosition position); }
        public interface IOnMapLoadedCallback { void OnMapLoaded(); }
        public interface ICancelableCallback { void OnCancel(); void OnFinish(); }

        public class CameraChangeEventArgs : EventArgs
        {
            public CameraChangeEventArgs(CameraPosition position) { Position = position; }
            public CameraPosition Position { get; }
        }

        public class MarkerDragEndEventArgs : EventArgs
        {
            public MarkerDragEndEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }
    }

    // Each map view or fragment has one map, handed to the callback on the main thread; a map
    // fragment's view is a map view showing its map.
    public class MapView : FrameLayout
    {
        public MapView(Context context) : base(context) { }
        public MapView(Context context, GoogleMapOptions options) : base(context) { }
        internal MapView(Context context, GoogleMap map) : base(context) { Map = map; }
        public GoogleMap Map { get; } = new GoogleMap();
        public void GetMapAsync(IOnMapReadyCallback callback) { Host.Current.Post(() => callback.OnMapReady(Map)); }
    }

    public class MapFragment : Android.App.Fragment
    {
        public static MapFragment NewInstance() { return new MapFragment(); }
        public GoogleMap Map { get; } = new GoogleMap();
        public void GetMapAsync(IOnMapReadyCallback callback) { Host.Current.Post(() => callback.OnMapReady(Map)); }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return new MapView(Activity, Map); }
    }

    public class SupportMapFragment : AndroidX.Fragment.App.Fragment
    {
        public static SupportMapFragment NewInstance() { return new SupportMapFragment(); }
        public GoogleMap Map { get; } = new GoogleMap();
        public void GetMapAsync(IOnMapReadyCallback callback) { Host.Current.Post(() => callback.OnMapReady(Map)); }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) { return new MapView(Activity, Map); }
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        /// <summary>
        /// Kept as given; the real LatLng clamps latitude to ±90 and wraps longitude into -180 to
        /// 180.
        /// </summary>
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        public override string ToString() { return "lat/lng: (" + Latitude + "," + Longitude + ")"; }
    }

    public class LatLngBounds : Java.Lang.Object
    {
        LatLngBounds(LatLng southwest, LatLng northeast) { Southwest = southwest; Northeast = northeast; }
        public LatLng Southwest { get; }
        public LatLng Northeast { get; }
        /// <summary>
        /// A plain average; for bounds across the 180th meridian the real Center adds 360 to the
        /// east longitude first.
        /// </summary>
        public LatLng Center { get { return new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2); } }

        public class Builder : Java.Lang.Object
        {
            readonly List<LatLng> points = new List<LatLng>();
            public Builder Include(LatLng point) { points.Add(point); return this; }

            public LatLngBounds Build()
            {
                if (points.Count == 0) throw new InvalidOperationException("no included points");
                return new LatLngBounds(new LatLng(points.Min(p => p.Latitude), points.Min(p => p.Longitude)),
                    new LatLng(points.Max(p => p.Latitude), points.Max(p => p.Longitude)));
            }
        }
    }

    public class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom) { Target = target; Zoom = zoom; }
        public LatLng Target { get; }
        public float Zoom { get; }

        public static Builder InvokeBuilder() { return new Builder(); }

        public class Builder : Java.Lang.Object
        {
            LatLng target;
            float zoom;
            public Builder Target(LatLng location) { target = location; return this; }
            public Builder Zoom(float zoom) { this.zoom = zoom; return this; }
            /// <summary>
            /// No target still builds here; the real CameraPosition rejects a null target.
            /// </summary>
            public CameraPosition Build() { return new CameraPosition(target, zoom); }
        }
    }

    public class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(int resourceId) { ResourceId = resourceId; }
        public int ResourceId { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromResource(int resourceId) { return new BitmapDescriptor(resourceId); }
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }

        public MarkerOptions SetPosition(LatLng latlng) { Position = latlng; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        /// <summary>
        /// Icon and draggable are dropped here; the real options keep them for the marker.
        /// </summary>
        public MarkerOptions SetIcon(BitmapDescriptor icon) { return this; }
        public MarkerOptions Draggable(bool draggable) { return this; }
    }

    public class Marker : Java.Lang.Object
    {
        readonly Android.Gms.Maps.GoogleMap map;

        internal Marker(Android.Gms.Maps.GoogleMap map, MarkerOptions options)
        {
            this.map = map;
            Position = options.Position;
            Title = options.Title;
        }

        public LatLng Position { get; }
        public string Title { get; }
        public bool Visible { get; set; } = true;

        public void Remove() { map.Remove(this); }
        /// <summary>
        /// Does nothing here; the real call opens the marker's info window.
        /// </summary>
        public void ShowInfoWindow() { }
    }
}

// Namespaces the app imports and takes no type from.
namespace Android.Gms.Common.Apis { internal static class NamespaceAnchor { } }
namespace Android.Gms.Location { internal static class NamespaceAnchor { } }
namespace Android.Gms.Tasks { internal static class NamespaceAnchor { } }
