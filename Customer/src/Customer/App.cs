/*
 * Sets up the Xamarin.Forms application object for the customer app: the constructor builds a
 * fixed set of keyed Forms9Patch button and label styles in the application resources, registers
 * the managers and providers with DependencyService, hands the persistence file path to the
 * persistence manager, and then picks the first page depending on whether the native side reports
 * that permissions are granted. The order matters because persistence setup resolves a service
 * that only exists after registration. When the app starts, OnStart subscribes to the "customer"
 * push topic, stores each refreshed push token on the notification manager, and turns incoming
 * data messages that carry both a title and a body into a local notification.
 */
using Customer.Interfaces;
using Customer.Managers;
using Customer.Pages;
using Customer.Providers;
using Plugin.FirebasePushNotification;
using Plugin.LocalNotification;
using System;
using System.Linq;
using System.Net;
using Xamarin.Forms;

namespace Customer
{
    public partial class App : Application
    {
        
        /// <summary>
        /// Takes the file path the platform project supplies for persisted data. Steps run in a
        /// fixed order: style creation reads from Application.Current.Resources, registration must
        /// come before the persistence manager is resolved, and the page choice happens last, after
        /// every service is registered.
        /// </summary>
        public App(string persistenceFilePath)
        {
            // The styles built next read the font keys "NeoTech", "NeoTechLight" and "NeoTechBold"
            // from the resources as they stand once this call has returned.
            InitializeApp();
            CreateForms9PatchStyles();
            ComposeCore();
            // DependencyService.Get returns the instance for the type registered in ComposeCore;
            // before that registration it would return null and this call would throw. The path is
            // passed straight through unchanged.
            DependencyService.Get<IPersistenceManager>().Init(persistenceFilePath);
            CheckPermissionAllowance();
        }

        /// <summary>
        /// Public, so it can be called again after the constructor; each call builds a new page and
        /// replaces the current MainPage, discarding the old navigation stack.
        /// </summary>
        public void CheckPermissionAllowance()
        {
            // INativeCommunicator is not among the types registered in ComposeCore, so this lookup
            // relies on a registration made elsewhere; DependencyService.Get returns null when
            // none exists, and this line would then throw.
            bool permissionsGranted = DependencyService.Get<INativeCommunicator>().CheckPermissions();
            if (permissionsGranted)
            {
                // Inside the constructor Application.Current already refers to this instance, so
                // this and the MainPage assignment below set the same property.
                Application.Current.MainPage = new AppMasterDetail();
            }
            else
            {
                // Shown instead of the main master-detail page when the native check returns
                // false.
                MainPage = new CheckPermissionPage();
            }
        }

        /// <summary>
        /// Registers each interface with its implementation. With DependencyService's default fetch
        /// target, the first Get for an interface creates one shared instance and later calls
        /// return that same object, so every caller shares state per interface. Registration itself
        /// creates nothing; instances appear lazily on first use.
        /// </summary>
        private void ComposeCore()
        {
            // The flags are OR-ed into one value and set process-wide on ServicePointManager, so
            // every later HTTP connection made through it may negotiate TLS 1.0, 1.1 or 1.2.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls
                       | SecurityProtocolType.Tls11
                       | SecurityProtocolType.Tls12;

            //initiate all required managers
            DependencyService.Register<IDeviceManager, Managers.DeviceManager>();
            // The constructor calls Init on this registration right after ComposeCore returns.
            DependencyService.Register<IPersistenceManager, Managers.PersistenceManager>();
            DependencyService.Register<IMyAddressesManager, Managers.MyAddressesManager>();
            DependencyService.Register<IHistoryManager, HistoryManager>();
            DependencyService.Register<ITripManager, TripManager>();
            DependencyService.Register<ICommunicationManager, CommunicationManager>();
            DependencyService.Register<IChatManager, ChatManager>();
            DependencyService.Register<ICustomerDetailsManager, CustomerDetailsManager>();
            DependencyService.Register<IDataCommunicationManager, DataCommunicationManager>();
            // OnStart's token-refresh handler writes the push token onto the instance resolved
            // from this registration.
            DependencyService.Register<INotificationManager, NotificationManager>();
            DependencyService.Register<IPaymentManager, PaymentManager>();

            //initiate all required providers
            DependencyService.Register<ICurrentLocationProvider, CurrentLocationProvider>();
            // Registered alongside the location provider; lookups for either interface resolve
            // only after this method has run.
            DependencyService.Register<IAddressGeoLocationProvider, AddressGeoLocationProvider>();
            DependencyService.Register<IDriversStatisticProvider, DriversStatisticProvider>();
        }
        /// <summary>
        /// Builds explicit, keyed styles, so a control only takes a look when it names the key.
        /// ResourceDictionary.Add rejects a key that is already present, which is why this runs
        /// once, from the constructor. Font sizes are resolved through Device.GetNamedSize when
        /// each style is built, not when it is applied.
        /// </summary>
        private static void CreateForms9PatchStyles()
        {
            // TryGetValue leaves the out variable null when a key is absent, so a missing font key
            // yields a null FontFamily setter and the control keeps its default font instead of
            // failing here. neoTechLightFont is fetched but not used by any setter below.
            Application.Current.Resources.TryGetValue("NeoTech", out object neoTechFont);
            Application.Current.Resources.TryGetValue("NeoTechLight", out object neoTechLightFont);
            Application.Current.Resources.TryGetValue("NeoTechBold", out object neoTechBoldFont);

            // Yellow, bold-font button with radius 30 and a requested height of 55;
            // MinimumHeightRequest of 30 lets layout shrink it to as little as 30 when space runs
            // short.
            var yellowScreenButtonStyle = new Style(typeof(Forms9Patch.Button))
            {
                Setters =
                {
                    new Setter {Property = Forms9Patch.Button.BackgroundColorProperty, Value = "#FFBD00"},
                    new Setter {Property = Forms9Patch.Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label))},
                    new Setter {Property = Forms9Patch.Button.TextColorProperty, Value = "#000000"},
                    new Setter {Property = Forms9Patch.Button.FontFamilyProperty, Value = neoTechBoldFont },
                    new Setter {Property = Forms9Patch.ContentView.BorderRadiusProperty, Value = 30 },
                    new Setter {Property = VisualElement.HeightRequestProperty, Value = 55 },
                    new Setter {Property = VisualElement.MinimumHeightRequestProperty, Value = 30 }
                }
            };

            // Stored under this string key; the key, not the variable name, is what a page uses to
            // find the style.
            Application.Current.Resources.Add("buttonStyleForms9Patch", yellowScreenButtonStyle);

            // Dark grey, bold font, small corner radius of 5 and height 30; unlike the others it
            // sets no minimum height.
            var grayButtonStyle = new Style(typeof(Forms9Patch.Button))
            {
                Setters =
                {
                    new Setter {Property = Forms9Patch.Button.BackgroundColorProperty, Value = "#212121"},
                    new Setter {Property = Forms9Patch.Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label))},
                    new Setter {Property = Forms9Patch.Button.TextColorProperty, Value = "#FFFFFF"},
                    new Setter {Property = Forms9Patch.Button.FontFamilyProperty, Value = neoTechBoldFont },
                    new Setter {Property = Forms9Patch.ContentView.BorderRadiusProperty, Value = 5 },
                    new Setter {Property = VisualElement.HeightRequestProperty, Value = 30 }
                }
            };

            Application.Current.Resources.Add("buttonStyle2Forms9Patch", grayButtonStyle);

            // Same geometry as the yellow button (radius 30, height 55, minimum 30), with a green
            // background and white text.
            var greenButtonStyle = new Style(typeof(Forms9Patch.Button))
            {
                Setters =
                {
                    new Setter {Property = Forms9Patch.Button.BackgroundColorProperty, Value = "#37A057"},
                    new Setter {Property = Forms9Patch.Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label))},
                    new Setter {Property = Forms9Patch.Button.TextColorProperty, Value = "#FFFFFF"},
                    new Setter {Property = Forms9Patch.Button.FontFamilyProperty, Value = neoTechBoldFont },
                    new Setter {Property = Forms9Patch.ContentView.BorderRadiusProperty, Value = 30 },
                    new Setter {Property = VisualElement.HeightRequestProperty, Value = 55 },
                    new Setter {Property = VisualElement.MinimumHeightRequestProperty, Value = 30 }
                }
            };
            // Same pattern as above: the style is reachable only through this key.
            Application.Current.Resources.Add("buttonStyle3Forms9Patch", greenButtonStyle);

            // Same geometry as the yellow and green buttons, with a red background given as a hex
            // string.
            var redButtonStyle = new Style(typeof(Forms9Patch.Button))
            {
                Setters =
                {
                    new Setter {Property = Forms9Patch.Button.BackgroundColorProperty, Value = "#EA2A21"},
                    new Setter {Property = Forms9Patch.Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label))},
                    new Setter {Property = Forms9Patch.Button.TextColorProperty, Value = "#FFFFFF"},
                    new Setter {Property = Forms9Patch.Button.FontFamilyProperty, Value = neoTechBoldFont },
                    new Setter {Property = Forms9Patch.ContentView.BorderRadiusProperty, Value = 30 },
                    new Setter {Property = VisualElement.HeightRequestProperty, Value = 55 },
                    new Setter {Property = VisualElement.MinimumHeightRequestProperty, Value = 30 }
                }
            };
            // The key string is used as it stands and must match exactly wherever the style is
            // looked up.
            Application.Current.Resources.Add("buttonStyle404Forms9Patch", redButtonStyle);

            // Same green as buttonStyle3Forms9Patch, but with the regular font, radius 20 and
            // height 40, so a smaller, lighter variant.
            var buttonStyle = new Style(typeof(Forms9Patch.Button))
            {
                Setters =
                {
                    new Setter {Property = Forms9Patch.Button.BackgroundColorProperty, Value = "#37A057"},
                    new Setter {Property = Forms9Patch.Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label))},
                    new Setter {Property = Forms9Patch.Button.TextColorProperty, Value = "#FFFFFF"},
                    new Setter {Property = Forms9Patch.Button.FontFamilyProperty, Value = neoTechFont },
                    new Setter {Property = Forms9Patch.ContentView.BorderRadiusProperty, Value = 20 },
                    new Setter {Property = VisualElement.HeightRequestProperty, Value = 40 },
                    new Setter {Property = VisualElement.MinimumHeightRequestProperty, Value = 30 }
                }
            };
            // Keyed separately from the larger green style, so both sizes are available at once.
            Application.Current.Resources.Add("buttonStyle30Forms9Patch", buttonStyle);

            // Geometry matches the previous style (radius 20, height 40); the background is the
            // predefined Color.Red value rather than a hex string.
            var redButtonStyleRegular = new Style(typeof(Forms9Patch.Button))
            {
                Setters =
                {
                    new Setter {Property = Forms9Patch.Button.BackgroundColorProperty, Value = Color.Red},
                    new Setter {Property = Forms9Patch.Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label))},
                    new Setter {Property = Forms9Patch.Button.TextColorProperty, Value = "#FFFFFF"},
                    new Setter {Property = Forms9Patch.Button.FontFamilyProperty, Value = neoTechFont },
                    new Setter {Property = Forms9Patch.ContentView.BorderRadiusProperty, Value = 20 },
                    new Setter {Property = VisualElement.HeightRequestProperty, Value = 40 },
                    new Setter {Property = VisualElement.MinimumHeightRequestProperty, Value = 30 }
                }
            };
            // Registered under its own key next to the regular green variant.
            Application.Current.Resources.Add("buttonStyle31Forms9Patch", redButtonStyleRegular);

            // Same dark grey as buttonStyle2Forms9Patch, but with the full size of the yellow
            // button: radius 30, height 55, minimum 30.
            var grayButtonStyle2 = new Style(typeof(Forms9Patch.Button))
            {
                Setters =
                {
                    new Setter {Property = Forms9Patch.Button.BackgroundColorProperty, Value = "#212121"},
                    new Setter {Property = Forms9Patch.Button.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label))},
                    new Setter {Property = Forms9Patch.Button.TextColorProperty, Value = "#FFFFFF"},
                    new Setter {Property = Forms9Patch.Button.FontFamilyProperty, Value = neoTechBoldFont },
                    new Setter {Property = Forms9Patch.ContentView.BorderRadiusProperty, Value = 30 },
                    new Setter {Property = VisualElement.HeightRequestProperty, Value = 55 },
                    new Setter {Property = VisualElement.MinimumHeightRequestProperty, Value = 30 }
                }
            };

            // Kept under a separate key so the small grey style above stays unchanged.
            Application.Current.Resources.Add("buttonStyle4Forms9Patch", grayButtonStyle2);

            // Label styles target Forms9Patch.Label but set the Xamarin.Forms Label bindable
            // properties. This one is large, yellow and centred both ways.
            var labelTitleYellowStyle = new Style(typeof(Forms9Patch.Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Large, typeof(Label))},
                    new Setter {Property = Label.TextColorProperty, Value = "#FEBD00"},
                    new Setter {Property = Label.FontFamilyProperty, Value = neoTechFont },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            };

            // Keyed lookup, like the button styles.
            Application.Current.Resources.Add("labelTitleYellowStyleForms9Patch", labelTitleYellowStyle);

            // Same as the yellow title except for white text.
            var labelTitleWhiteStyle = new Style(typeof(Forms9Patch.Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Large, typeof(Label))},
                    new Setter {Property = Label.TextColorProperty, Value = "#FFFFFF"},
                    new Setter {Property = Label.FontFamilyProperty, Value = neoTechFont },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            };

            // Registered alongside the yellow title so either colour can be chosen per page.
            Application.Current.Resources.Add("labelTitleWhiteStyleForms9Patch", labelTitleWhiteStyle);

            // Small white text, centred both ways.
            var labelSubTitleStyle = new Style(typeof(Forms9Patch.Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label))},
                    new Setter {Property = Label.TextColorProperty, Value = "#FFFFFF"},
                    new Setter {Property = Label.FontFamilyProperty, Value = neoTechFont },
                    new Setter {Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter {Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            };

            // Keyed lookup under the subtitle name.
            Application.Current.Resources.Add("labelSubTitleStyleForms9Patch", labelSubTitleStyle);

            // Small black text, centred both ways.
            var labelBlackStyle = new Style(typeof(Forms9Patch.Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label))},
                    new Setter {Property = Label.TextColorProperty, Value = "#000000"},
                    new Setter {Property = Label.FontFamilyProperty, Value = neoTechFont },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            };

            // Despite the variable name, the key here is the subtitle one; pages see only the key.
            Application.Current.Resources.Add("labelSubTitleBlackStyleForms9Patch", labelBlackStyle);

            // Small black text aligned to the start edge rather than centred; this is the one
            // stored under "labelBlackStyleForms9Patch".
            var labelBlackLeftAligStyle = new Style(typeof(Forms9Patch.Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label))},
                    new Setter {Property = Label.TextColorProperty, Value = "#000000"},
                    new Setter {Property = Label.FontFamilyProperty, Value = neoTechFont },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            };

            // The key drops the "LeftAlig" part of the variable name; lookups use this key.
            Application.Current.Resources.Add("labelBlackStyleForms9Patch", labelBlackLeftAligStyle);

            // White counterpart of the start-aligned black style.
            var labelWhiteLeftAligStyle = new Style(typeof(Forms9Patch.Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Small, typeof(Label))},
                    new Setter {Property = Label.TextColorProperty, Value = "#FFFFFF"},
                    new Setter {Property = Label.FontFamilyProperty, Value = neoTechFont },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            };

            // Start-aligned small white text is what this key supplies.
            Application.Current.Resources.Add("labelWhiteStyleForms9Patch", labelWhiteLeftAligStyle);

            // Smallest size, NamedSize.Micro, black and start-aligned.
            var labelBlackTinyStyle = new Style(typeof(Forms9Patch.Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Micro, typeof(Label))},
                    new Setter {Property = Label.TextColorProperty, Value = "#000000"},
                    new Setter {Property = Label.FontFamilyProperty, Value = neoTechFont },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            };

            // The key says "Micro", matching the NamedSize used.
            Application.Current.Resources.Add("labelBlackMicroStyleForms9Patch", labelBlackTinyStyle);

            // Large black text, start-aligned.
            var labelBlackLargeStyle = new Style(typeof(Forms9Patch.Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Large, typeof(Label))},
                    new Setter {Property = Label.TextColorProperty, Value = "#000000"},
                    new Setter {Property = Label.FontFamilyProperty, Value = neoTechFont },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            };
            // Registered under the large black key.
            Application.Current.Resources.Add("labelBlackLargeStyleForms9Patch", labelBlackLargeStyle);

            // Medium-size white text, start-aligned.
            var labelWhiteStyleForms9Patch = new Style(typeof(Forms9Patch.Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Medium, typeof(Label))},
                    new Setter {Property = Label.TextColorProperty, Value = "#FFFFFF"},
                    new Setter {Property = Label.FontFamilyProperty, Value = neoTechFont },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            };
            // The key names the size, Medium, which is what this style applies.
            Application.Current.Resources.Add("labelWhiteMediumStyleForms9Patch", labelWhiteStyleForms9Patch);


            // The variable name says Medium, but the size set is NamedSize.Large, matching the key
            // it is stored under.
            var labelWhiteStyleMedium = new Style(typeof(Forms9Patch.Label))
            {
                Setters =
                {
                    new Setter {Property = Label.FontSizeProperty, Value = Device.GetNamedSize(NamedSize.Large, typeof(Label))},
                    new Setter {Property = Label.TextColorProperty, Value = "#FFFFFF"},
                    new Setter {Property = Label.FontFamilyProperty, Value = neoTechFont },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center }
                }
            };
            // Last style added; with the earlier entries this gives eight button keys and no more.
            Application.Current.Resources.Add("labelWhiteLargeStyleForms9Patch", labelWhiteStyleMedium);
        }

        /// <summary>
        /// Xamarin.Forms calls this when the app starts. The handlers are attached with +=, so each
        /// call to OnStart adds one more handler to each event.
        /// </summary>
        protected override void OnStart()
        {
            // Subscribes this device to the "customer" push topic so messages sent to that topic
            // reach it.
            CrossFirebasePushNotification.Current.Subscribe("customer");
            // Each time Firebase issues a new token, the latest one is written onto the shared
            // notification manager, overwriting the previous value.
            CrossFirebasePushNotification.Current.OnTokenRefresh += (s, p) =>
            {
                // Guards against DependencyService returning null; both Get calls return the same
                // shared instance once it has been registered.
                if(DependencyService.Get<INotificationManager>()!=null)
                DependencyService.Get<INotificationManager>().PushNotificationId = p.Token;
            };
            // Handles incoming push messages by reading values from the message's data dictionary.
            CrossFirebasePushNotification.Current.OnNotificationReceived += (s, p) =>
            {
                // Messages with no data payload are dropped without showing anything.
                if (p.Data == null || p.Data.Count == 0)
                {
                    return;
                }
                // Takes the first value whose key is exactly "title"; if no such key exists,
                // FirstOrDefault gives null and ?. keeps title null instead of throwing. The value
                // is converted with ToString because the dictionary holds objects.
                var title = p.Data.Where(data => data.Key == "title").Select(data => data.Value).FirstOrDefault()?.ToString();
                var body = p.Data.Where(data => data.Key == "body").Select(data => data.Value).FirstOrDefault()?.ToString();
                // A notification is shown only when both keys are present; a message with just a
                // title or just a body is ignored.
                if (body != null && title != null)
                {
                    // Every notification raised by this handler uses the same fixed
                    // NotificationId.
                    var req = new NotificationRequest
                    {
                        NotificationId = 305,
                        Title = title ?? "",
                        Description = body ?? "", 
                    };
                    // Posts the local notification through Plugin.LocalNotification.
                    NotificationCenter.Current.Show(req);
                }
            };
        }

        /// <summary>
        /// Empty: nothing is saved when the app goes to the background.
        /// </summary>
        protected override void OnSleep()
        {
        }

        /// <summary>
        /// Empty: nothing is restored or re-checked on resume; the permission check runs only from
        /// the constructor or an explicit call.
        /// </summary>
        protected override void OnResume()
        {
        }
    }
}
