/*
 * Checks which page the app opens with, depending on the location permission. Each test starts the
 * app through DroidHost and polls Application.Current.MainPage on the main thread until the
 * expected page type appears. It then checks the master-detail layout around the map.
 */
using System;
using System.Threading;
using Android.OS;
using Customer;
using Customer.Pages;
using Xamarin.Forms;
using Xunit;

namespace CustomerDroid.Tests
{
    public class AppStartTests
    {
        static Page MainPage()
        {
            Page page = null;
            // The page is read inside the delegate passed to the main looper and returned after
            // Send, so Send must have run the delegate by then.
            Looper.MainLooper.Send(() => page = Application.Current.MainPage);
            return page;
        }

        static T WaitForMainPage<T>(int seconds = 10) where T : Page
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (!(MainPage() is T) && DateTime.Now < until)
                Thread.Sleep(100);
            return Assert.IsType<T>(MainPage());
        }

        static void AssertMapShown(MasterDetailPage main)
        {
            Assert.IsType<MenuPage>(main.Master);
            var detail = Assert.IsType<NavigationPage>(main.Detail);
            Assert.IsType<MapPage>(detail.CurrentPage);
        }

        [Fact]
        public void WithLocationGrantedTheMapShows()
        {
            DroidHost.DroidHost.Start(grantLocation: true);

            AssertMapShown(WaitForMainPage<AppMasterDetail>());
        }

        [Fact]
        public void WithLocationDeniedThePermissionPageShowsUntilGranted()
        {
            DroidHost.DroidHost.Start(grantLocation: false);

            WaitForMainPage<CheckPermissionPage>();
            // The pause checks that the permission page stays up while location is still denied.
            Thread.Sleep(1500);
            Assert.IsType<CheckPermissionPage>(MainPage());

            DroidHost.DroidHost.GrantLocationInSettings();
            AssertMapShown(WaitForMainPage<AppMasterDetail>());
        }
    }
}
