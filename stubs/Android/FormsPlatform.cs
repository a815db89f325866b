// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init puts a headless implementation of the
// platform services in place (main thread = the main looper, timers, named sizes), and
// FormsAppCompatActivity loads the app and shows its main page, with no native renderers; a page's
// alert is the activity's shown dialog until a button of it is pressed.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            Device.PlatformServices = new HeadlessPlatformServices();
            // The idiom is always phone here, whereas Xamarin.Forms on Android picks phone or
            // tablet from the screen's smallest width.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, HeadlessSystemResources>();
            IsInitialized = true;
        }

        class HeadlessSystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class HeadlessTicker : Ticker
        {
            Timer _timer;

            protected override void EnableTimer()
            {
                _timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals()), null, 0, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        /// <summary>
        /// The app's own storage, where Xamarin.Forms caches downloaded images.
        /// </summary>
        class FolderStorage : IIsolatedStorageFile
        {
            readonly string _root;

            public FolderStorage(string root)
            {
                _root = root;
                Directory.CreateDirectory(root);
            }

            string Full(string path) => Path.Combine(_root, path);

            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
        }

        class HeadlessPlatformServices : IPlatformServices
        {
            static readonly HttpClient _http = new HttpClient();

            public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;
            /// <summary>
            /// This is always light here, whereas the Android platform reads the system's night
            /// mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);
            public Ticker CreateTicker() => new HeadlessTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                {
                    var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                    var text = new StringBuilder();
                    foreach (var b in hash)
                        text.Append(b.ToString("x2"));
                    return text.ToString();
                }
            }

            /// <summary>
            /// These sizes are fixed and ignore targetElementType and useOldSizes, which the
            /// Android platform's own version takes into account.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    case NamedSize.Caption: return 12;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;
            /// <summary>
            /// The cancellation token is not passed on, unlike in Xamarin.Forms on Android.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => _http.GetStreamAsync(uri);
            /// <summary>
            /// A folder under the temporary path stands for the app's isolated storage, which
            /// Xamarin.Forms on Android uses.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage(Path.Combine(Path.GetTempPath(), "app-cache"));
            /// <summary>
            /// This only writes the address out, whereas Xamarin.Forms on Android starts an
            /// activity to view it.
            /// </summary>
            public void OpenUriAction(Uri uri) => Console.WriteLine("Open " + uri);
            public void QuitApplication() { }
            /// <summary>
            /// Every view measures as zero by zero because no native view exists here, whereas on
            /// Android the view's renderer measures it.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Looper.MainLooper.Post(() =>
                {
                    if (timer != null && !callback())
                    {
                        timer.Dispose();
                        timer = null;
                    }
                }), null, interval, interval);
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        Application _application;
        Page _shownPage;
        bool _started;

        /// <summary>
        /// Values set here are kept but never read, whereas the real activity inflates these
        /// layouts for its tabs and toolbar.
        /// </summary>
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            _application = application;
            application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    ShowMainPage();
            };
            // A modal page covers the page under it, and uncovers it when it is popped.
            application.ModalPushed += (s, e) =>
            {
                var stack = application.MainPage.Navigation.ModalStack;
                Disappear(stack.Count > 1 ? stack[stack.Count - 2] : application.MainPage);
                Appear(e.Modal);
            };
            application.ModalPopped += (s, e) =>
            {
                Disappear(e.Modal);
                var stack = application.MainPage.Navigation.ModalStack;
                Appear(stack.Count > 0 ? stack[stack.Count - 1] : application.MainPage);
            };
            // A page's alert is shown as the activity's dialog; the pressed button answers the page.
            MessagingCenter.Unsubscribe<Page, AlertArguments>(AlertSubscriber, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(AlertSubscriber, Page.AlertSignalName, (page, alert) =>
                new AlertDialog(this, alert.Title, alert.Message, new[] { alert.Accept, alert.Cancel }.Where(b => b != null).ToArray(),
                                pressed => alert.SetResult(pressed == alert.Accept)).Show());
            ShowMainPage();
        }

        static readonly object AlertSubscriber = new object();

        /// <summary>
        /// The page on screen gets its Appearing, the one it replaces its Disappearing.
        /// </summary>
        void ShowMainPage()
        {
            var page = _application.MainPage;
            if (page == _shownPage)
                return;
            Disappear(_shownPage);
            _shownPage = page;
            Appear(page);
        }

        /// <summary>
        /// A master-detail page shows its detail too; a navigation page passes it on itself.
        /// </summary>
        static void Appear(Page page)
        {
            Render(page);
            page?.SendAppearing();
            if (page is MasterDetailPage masterDetail)
                Appear(masterDetail.Detail);
            if (page is NavigationPage navigation && !_watched.TryGetValue(navigation, out _))
            {
                // The pushed page covers the one under it; a pop uncovers the new top page.
                _watched.Add(navigation, navigation);
                navigation.Pushed += (s, e) =>
                {
                    var stack = navigation.Navigation.NavigationStack;
                    if (stack.Count > 1)
                        stack[stack.Count - 2].SendDisappearing();
                    Render(e.Page);
                    e.Page.SendAppearing();
                };
                navigation.Popped += (s, e) => { e.Page.SendDisappearing(); navigation.CurrentPage?.SendAppearing(); };
                navigation.PoppedToRoot += (s, e) =>
                {
                    foreach (var popped in ((PoppedToRootEventArgs)e).PoppedPages)
                        popped.SendDisappearing();
                    navigation.CurrentPage?.SendAppearing();
                };
            }
        }

        /// <summary>
        /// A page on screen has its platform, as a renderer would give it: its queued alerts are
        /// shown. A master-detail page's menu and a navigation page's stack are on screen too.
        /// </summary>
        static void Render(Page page)
        {
            if (page == null)
                return;
            page.IsPlatformEnabled = true;
            if (page is MasterDetailPage masterDetail)
                Render(masterDetail.Master);
            if (page is NavigationPage navigation)
                foreach (var pushed in navigation.Navigation.NavigationStack)
                    Render(pushed);
        }

        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<NavigationPage, NavigationPage> _watched = new System.Runtime.CompilerServices.ConditionalWeakTable<NavigationPage, NavigationPage>();

        static void Disappear(Page page)
        {
            page?.SendDisappearing();
            if (page is MasterDetailPage masterDetail)
                Disappear(masterDetail.Detail);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (_application == null)
                return;
            if (_started)
                _application.SendResume();
            else
                _application.SendStart();
            _started = true;
        }
    }
}
