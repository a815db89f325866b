// Stand-in for the Android platform classes that the phone app's Android head calls: the
// activity and its window, intents, permissions and the attributes on MainActivity.
using System;
using System.Collections.Generic;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 0x80,
        Fullscreen = 0x400
    }

    public class Window
    {
        public WindowManagerFlags Flags { get; private set; }
        public Graphics.Drawables.Drawable BackgroundDrawable { get; private set; }

        /// <summary>
        /// AddFlags and SetBackgroundDrawable only record their values here and change nothing on
        /// screen, whereas Android applies the flags and background to the real window.
        /// </summary>
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
        public void SetBackgroundDrawable(Graphics.Drawables.Drawable drawable) => BackgroundDrawable = drawable;
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
}

namespace Android.Content
{
    using Android.Content.PM;

    public class Intent
    {
        public IDictionary<string, string> Extras { get; } = new Dictionary<string, string>();

        public Intent PutExtra(string name, string value)
        {
            Extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => Extras.TryGetValue(name, out var value) ? value : null;
    }

    public class Context
    {
        /// <summary>
        /// The permissions that the user has granted to this package.
        /// </summary>
        internal static readonly HashSet<string> GrantedPermissions = new HashSet<string>();

        public Permission CheckSelfPermission(string permission)
        {
            lock (GrantedPermissions)
            {
                return GrantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
            }
        }
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;

    public enum NotificationImportance { Unspecified = -1000, None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public bool ResumeWhilePausing { get; set; }
        public bool ResizeableActivity { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();

        /// <summary>
        /// What the system's permission dialog records when the user answers it.
        /// </summary>
        public static void SetPermission(string permission, bool granted)
        {
            lock (GrantedPermissions)
            {
                if (granted)
                    GrantedPermissions.Add(permission);
                else
                    GrantedPermissions.Remove(permission);
            }
        }
    }

    public class Activity : Context
    {
        /// <summary>
        /// Raised when an activity asks for permissions; the system shows its dialog and answers
        /// through OnRequestPermissionsResult.
        /// </summary>
        public static event Action<Activity, string[], int> PermissionsRequested;

        public Android.Views.Window Window { get; } = new Android.Views.Window();
        public Intent Intent { get; set; } = new Intent();
        public int ThemeResourceId { get; private set; }

        /// <summary>
        /// This stub only stores the id; Android applies the theme to the activity's views.
        /// </summary>
        public void SetTheme(int resourceId) => ThemeResourceId = resourceId;

        /// <summary>
        /// Here the request only raises PermissionsRequested and returns, so no dialog appears, and
        /// with no handler attached OnRequestPermissionsResult is never called; on Android the
        /// system shows its dialog and answers through that callback.
        /// </summary>
        public void RequestPermissions(string[] permissions, int requestCode) => PermissionsRequested?.Invoke(this, permissions, requestCode);

        internal readonly List<AlertDialog> Dialogs = new List<AlertDialog>();

        /// <summary>
        /// The dialog on top of the activity's screen, or null.
        /// </summary>
        public AlertDialog ShownDialog => Dialogs.Count > 0 ? Dialogs[Dialogs.Count - 1] : null;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        /// <summary>
        /// What the system does to bring the activity up: created, then started; and destroyed
        /// when the user leaves it.
        /// </summary>
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        public void PerformStart() => OnStart();
        public void PerformDestroy() => OnDestroy();
        public void PerformNewIntent(Intent intent) => OnNewIntent(intent);
    }

    /// <summary>
    /// A dialog on an activity's screen, with its title, message and buttons, until the user
    /// presses one of them: that closes it and tells whoever showed it which one.
    /// </summary>
    public class AlertDialog
    {
        readonly Activity _activity;
        readonly Action<string> _pressed;

        public AlertDialog(Activity activity, string title, string message, string[] buttons, Action<string> pressed)
        {
            _activity = activity;
            Title = title;
            Message = message;
            Buttons = buttons;
            _pressed = pressed;
        }

        public string Title { get; }
        public string Message { get; }
        public string[] Buttons { get; }

        /// <summary>
        /// Show only puts the dialog on the activity's list, where ShownDialog and Press find it,
        /// and nothing is drawn, unlike Android's AlertDialog, which appears on screen.
        /// </summary>
        public void Show() => _activity.Dialogs.Add(this);

        public void Press(string button)
        {
            if (Array.IndexOf(Buttons, button) < 0 || !_activity.Dialogs.Remove(this))
                throw new InvalidOperationException("no button " + button + " on the shown dialog");
            _pressed(button);
        }

        public override string ToString() => $"{Title}: {Message} [{string.Join("] [", Buttons)}]";
    }
}

namespace AndroidX.Core.Content
{
    using Android.Content;
    using Android.Content.PM;

    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
    }
}

namespace AndroidX.Core.App
{
    using Android.App;

    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
    }
}
