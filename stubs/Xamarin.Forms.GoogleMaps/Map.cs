// Stand-in for Xamarin.Forms.GoogleMaps (not served by NuGet here; a map renderer is not
// rebuilt): a map view that keeps its camera, pins and lines and raises the camera events that a
// moved map raises.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Xamarin.Forms.GoogleMaps
{
    public enum MapType { Street, Satellite, Hybrid, None }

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

    public struct Distance
    {
        Distance(double meters) { Meters = meters; }

        public double Meters { get; }

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
    }

    public class MapSpan
    {
        MapSpan(Position center, Distance radius)
        {
            Center = center;
            Radius = radius;
        }

        public Position Center { get; }
        public Distance Radius { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan(center, radius);
    }

    public class CameraPosition
    {
        public CameraPosition(Position target) { Target = target; }
        public Position Target { get; }
    }

    public class CameraUpdate
    {
        internal CameraUpdate(Position position) { Position = position; }
        internal Position Position { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewPosition(Position position) => new CameraUpdate(position);
    }

    public class BitmapDescriptor
    {
        internal BitmapDescriptor(string bundleName) { BundleName = bundleName; }
        public string BundleName { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBundle(string bundleName) => new BitmapDescriptor(bundleName);
    }

    public class Pin
    {
        public BitmapDescriptor Icon { get; set; }
        public Position Position { get; set; }
        public string Label { get; set; }
        public string Address { get; set; }
        public object Tag { get; set; }
    }

    public class Polyline
    {
        public IList<Position> Positions { get; } = new List<Position>();
        public Color StrokeColor { get; set; }
        public float StrokeWidth { get; set; }
    }

    public class UiSettings
    {
        public bool MyLocationButtonEnabled { get; set; }
        public bool ZoomControlsEnabled { get; set; }
        public bool CompassEnabled { get; set; }
        public bool RotateGesturesEnabled { get; set; }
    }

    public class CameraMoveStartedEventArgs : EventArgs
    {
        public CameraMoveStartedEventArgs(bool isGesture) { IsGesture = isGesture; }
        public bool IsGesture { get; }
    }

    public class CameraIdledEventArgs : EventArgs
    {
        public CameraIdledEventArgs(CameraPosition position) { Position = position; }
        public CameraPosition Position { get; }
    }

    public class Map : View
    {
        public MapType MapType { get; set; }
        public bool MyLocationEnabled { get; set; }
        public bool IsIndoorEnabled { get; set; }
        public UiSettings UiSettings { get; } = new UiSettings();
        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public IList<Polyline> Polylines { get; } = new ObservableCollection<Polyline>();

        /// <summary>
        /// Where the camera points now.
        /// </summary>
        public CameraPosition CameraPosition { get; private set; }

        public event EventHandler<CameraMoveStartedEventArgs> CameraMoveStarted;
        public event EventHandler<CameraIdledEventArgs> CameraIdled;

        /// <summary>
        /// The animate flag and the span's radius are ignored here: unlike the library, which shows
        /// the whole region, this stub only moves the camera to the span's center and leaves the
        /// zoom as it was.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan, bool animate = true)
        {
            MoveCamera(mapSpan.Center, false);
        }

        /// <summary>
        /// The duration is ignored and the returned task is already complete, while the library's
        /// task ends with the animation; here CameraIdled is still posted to the main thread after
        /// this returns.
        /// </summary>
        public Task AnimateCamera(CameraUpdate cameraUpdate, TimeSpan? duration = null)
        {
            MoveCamera(cameraUpdate.Position, false);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Moves the camera as the map does: the move starts, and once it has been drawn the
        /// camera is idle at the new target. A user's drag is a move by gesture.
        /// </summary>
        public void MoveCamera(Position target, bool byGesture)
        {
            CameraMoveStarted?.Invoke(this, new CameraMoveStartedEventArgs(byGesture));
            CameraPosition = new CameraPosition(target);
            Device.BeginInvokeOnMainThread(() => CameraIdled?.Invoke(this, new CameraIdledEventArgs(CameraPosition)));
        }
    }
}
