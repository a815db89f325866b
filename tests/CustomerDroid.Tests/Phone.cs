using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Android.OS;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CustomerDroid.Tests
{
    /// <summary>
    /// What a user does on the phone: everything runs on the app's main thread.
    /// </summary>
    static class Phone
    {
        public static T OnMain<T>(Func<T> read)
        {
            T value = default;
            // Send has to run the delegate before it returns, because value is read right after
            // it.
            Looper.MainLooper.Send(() => value = read());
            return value;
        }

        public static void OnMain(Action action) => Looper.MainLooper.Send(action);

        public static T WaitFor<T>(Func<T> read, Func<T, bool> until, int seconds = 15)
        {
            var deadline = DateTime.Now.AddSeconds(seconds);
            T value;
            // The read and the predicate both run at least once, and between tries the test thread
            // sleeps 100 ms, so the default 15 seconds gives about 150 reads.
            while (!until(value = OnMain(read)) && DateTime.Now < deadline)
                Thread.Sleep(100);
            // The predicate is applied again to the last value, so a timeout fails with the wait
            // time and that value in the message.
            Assert.True(until(value), $"waited {seconds} s, last seen: {value}");
            return value;
        }

        /// <summary>
        /// The app started on a fresh install whose customer has entered their details.
        /// </summary>
        public static Customer.Pages.MapPage StartWithDetails(string server, double latitude, double longitude, string appFolder = null)
        {
            Activity = DroidHost.DroidHost.Start(grantLocation: true, server, latitude, longitude, appFolder);
            var map = ShownMapPage;
            // Saving details once the map shows means ordering skips the customer details page;
            // the details test reaches that page by starting without them.
            OnMain(() => DependencyService.Get<Customer.Interfaces.ICustomerDetailsManager>().UpdateCustomer(new Customer.Model.CustomerDetails { Name = "Ana Pop", PhoneNumber = "0722000000", Email = "ana@example.com" }));
            return map;
        }

        /// <summary>
        /// The activity that the last start launched.
        /// </summary>
        public static Android.App.Activity Activity { get; private set; }

        public static void CallTaxiFrom(Customer.Pages.MapPage map)
        {
            Tap(OnMain(() => Find<Customer.Views.MapViewBottomSelectLocation>(map)), "CallTaxi_Clicked");
            var confirm = WaitFor(() => Detail.CurrentPage as Customer.Pages.ChangePickupAddressPage, page => page != null);
            // The confirmation page needs a street number before it calls the taxi, and the
            // history test later expects this 3 in the saved address.
            OnMain(() => confirm.FindByName<Entry>("entryStreetNumber").Text = "3");
            Tap(confirm, "CallTaxi_Clicked");
        }

        /// <summary>
        /// Orders from the one-car place and waits until the car has arrived.
        /// </summary>
        public static Customer.Pages.MapPage OrderUntilArrived(string server)
        {
            var map = StartWithDetails(server, 44.4787, 26.1127);
            WaitFor(() => map.PickupAddress?.StreetName, street => street == "Strada Gara Herastrau");
            CallTaxiFrom(map);
            WaitFor(() => map.TripStatus, status => status == Customer.Model.EnumTripStatus.CarFound);
            Tap(OnMain(() => Find<Customer.Views.MapViewCarFound>(map)), "AcceptCar_Clicked");
            WaitFor(() => map.TripStatus, status => status == Customer.Model.EnumTripStatus.CarArrived);
            return map;
        }

        /// <summary>
        /// The row of a list as the list shows it.
        /// </summary>
        public static Cell Row(ListView list, int index) => OnMain(() => list.TemplatedItems[index]);

        /// <summary>
        /// Picks a row in the side menu.
        /// </summary>
        public static void OpenMenu(string name) => OnMain(() =>
        {
            var menu = (Customer.Pages.MenuPage)((MasterDetailPage)Application.Current.MainPage).Master;
            // First throws if no menu entry has that name, and callers then wait with WaitFor for
            // the page the menu opens.
            Find<ListView>(menu).SelectedItem = menu.NavigationList.First(item => item.Name == name);
        });

        /// <summary>
        /// The casts throw unless the main page is a MasterDetailPage with a NavigationPage as
        /// detail, so read this on the main thread.
        /// </summary>
        public static NavigationPage Detail => (NavigationPage)((MasterDetailPage)Application.Current.MainPage).Detail;

        /// <summary>
        /// Unlike Detail, this returns null instead of throwing while the app is still on another
        /// page, and it checks RootPage so pages pushed above the map do not hide it.
        /// </summary>
        public static Customer.Pages.MapPage ShownMapPage => WaitFor(() => (Application.Current.MainPage as MasterDetailPage)?.Detail is NavigationPage navigation ? navigation.RootPage as Customer.Pages.MapPage : null, page => page != null);

        /// <summary>
        /// The top modal is the last one on the stack, or null when no modal is shown.
        /// </summary>
        public static Page TopModal => Application.Current.MainPage.Navigation.ModalStack.LastOrDefault();

        /// <summary>
        /// A depth-first search in logical-child order that returns the root itself when it
        /// matches. Because Select is lazy, it stops at the first match, and it returns null when
        /// nothing matches.
        /// </summary>
        public static T Find<T>(Element root) where T : Element =>
            root is T found ? found : ((IElementController)root).LogicalChildren.Select(Find<T>).FirstOrDefault(e => e != null);

        /// <summary>
        /// Uses reflection to read the non-public instance field named after the event, then checks
        /// whether any delegate in its invocation list targets a method with the handler's name.
        /// GetField on the runtime type skips private fields declared on base types, and then the
        /// answer is false.
        /// </summary>
        static bool WiredTo(object control, string field, string handler) =>
            control.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(control) is Delegate d &&
            d.GetInvocationList().Any(h => h.Method.Name == handler);

        static Element FindWired(Element root, string handler)
        {
            if (((root is Xamarin.Forms.Button || root is ImageButton) && WiredTo(root, "Clicked", handler)) ||
                (root is Forms9Patch.Button && WiredTo(root, "Clicked", handler)))
                return root;
            return ((IElementController)root).LogicalChildren.Select(c => FindWired(c, handler)).FirstOrDefault(e => e != null);
        }

        /// <summary>
        /// Taps the button under root that is wired to the handler of that name.
        /// </summary>
        public static void Tap(Element root, string handler) => OnMain(() =>
        {
            var button = FindWired(root, handler);
            Assert.True(button != null, "no button wired to " + handler);
            // A Forms9Patch button is tapped through its tap gesture's command, and First throws
            // if the button has no TapGestureRecognizer.
            if (button is Forms9Patch.Button patch)
                patch.GestureRecognizers.OfType<TapGestureRecognizer>().First().Command.Execute(null);
            else
                ((IButtonController)button).SendClicked();
        });
    }

    /// <summary>
    /// The dispatch server stand-in, run for one test on a free port of this machine.
    /// </summary>
    sealed class DispatchStandIn : IDisposable
    {
        readonly Process _process;

        public string Url { get; }

        public DispatchStandIn(string options = "")
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = $"http://127.0.0.1:{port}/";

            // The build configuration is the name of the base directory's parent. For a base of
            // .../bin/Debug/net10.0/, the trailing separator is trimmed and the parent name is
            // Debug.
            var configuration = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name;
            var server = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs/DispatchServer/bin", configuration, "net10.0/DispatchServer.dll"));
            _process = Process.Start(new ProcessStartInfo("dotnet", $"\"{server}\" --port {port} --speed-kmh 3000 --tick-ms 100 {options}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            });
            var deadline = DateTime.Now.AddSeconds(20);
            while (DateTime.Now < deadline)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new TimeoutException("dispatch stand-in did not start");
        }

        /// <summary>
        /// What the stand-in holds now: orders, chats, ratings, feedback, cards and payments.
        /// </summary>
        public string State() => new System.Net.Http.HttpClient().GetStringAsync(Url + "stub/state").Result;

        /// <summary>
        /// The server goes away, as when it cannot be reached.
        /// </summary>
        public void Stop() => _process.Kill(true);

        public void Dispose()
        {
            _process.Kill(true);
            _process.Dispose();
        }
    }
}
