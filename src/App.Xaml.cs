/*
 * Starts the app and shows either an update page or the main menu, based on settings that live in
 * a local database and are loaded once and then cached. Firebase push notifications can rewrite
 * those settings and can open a link when the user taps one. A shared timer checks the network
 * every three seconds. When the connection drops it shows a label and an alert on the page that
 * was registered last, and the static flags stop a second alert from stacking on top of an open
 * one.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Plugin.FirebasePushNotification;
using AlsaTor.Data;
using AlsaTor.Models;
using AlsaTor.ViewModels;
using AlsaTor.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlsaTor
{
    public partial class App : Application
    {
        /// <summary>
        /// Created lazily on first access and shared by every static member, so all settings reads
        /// and writes go through one controller.
        /// </summary>
        static SettingsDatabaseControler settingsDatabase;
        static Settings settings;
        static string LOCAL_DB_NAME = Constants.LOCAL_DB_NAME;

        public static SettingsDatabaseControler SettingsDatabase
        {
            get
            {
                if (settingsDatabase == null)
                {
                    // The database path comes from the platform IFileHelper service, using the
                    // configured database name.
                    settingsDatabase = new SettingsDatabaseControler(DependencyService.Get<IFileHelper>().GetLocalFilePath(LOCAL_DB_NAME));
                }
                return settingsDatabase;
            }
        }

        public static Settings Settings
        {
            get
            {
                if (settings == null)
                {
                    // Blocks until the first stored row is loaded. If the table is empty, default
                    // settings are created and saved, so later reads get the cached instance.
                    settings = SettingsDatabase.GetFirstItemAsync().Result;
                    if (settings == null)
                    {
                        settings = new Settings();
                        SettingsDatabase.SaveItemAsync(settings);
                    }
                }

                return settings;
            }
            set
            {
                settings = value;
            }
        }

        public App()
        {
            InitializeComponent();

            var currentVersion = AppInfo.Version;
            // The update page is chosen only when ShouldUpdate is set and DestinationVersion
            // parses to a version newer than the installed one. For example, a destination of
            // "2.1" over an installed 2.0 shows UpdatePage. An unparsable string falls through to
            // the menu.
            if (Settings != null && Settings.ShouldUpdate && Version.TryParse(Settings.DestinationVersion, out Version destinationVersion) && destinationVersion > currentVersion)
            {
                MainPage = new UpdatePage();
            }
            else
            {
                MainPage = new ViewModels.Menu();
            }
        }

        protected override void OnStart()
        {
            // Handle when your app starts
            CrossFirebasePushNotification.Current.OnNotificationReceived += (s, p) =>
            {
                bool hasChanged = false;
                var currentVersion = AppInfo.Version;
                // A pushed CriticalVersion flags an update only if it parses and is newer than the
                // installed version. An equal or older version changes nothing.
                if (p.Data.TryGetValue("CriticalVersion", out object CriticalVersion) && !string.IsNullOrEmpty(Convert.ToString(CriticalVersion)))
                {
                    if (Version.TryParse(Convert.ToString(CriticalVersion), out Version pushedVersion) && pushedVersion > currentVersion)
                    {
                        Settings.ShouldUpdate = true;
                        Settings.DestinationVersion = Convert.ToString(CriticalVersion);
                        hasChanged = true;
                    }
                }

                // Every Settings property whose name matches a non-empty payload key is
                // overwritten. The string value is converted by the property's own converter, so
                // "true" becomes a bool for a bool property.
                foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(Settings))
                {
                    var propName = prop.Name;
                    var propValue = prop.GetValue(Settings);
                    propValue = getFormatedValue(propValue);
                    if (p.Data.TryGetValue(propName, out object value) && !string.IsNullOrEmpty(Convert.ToString(value)))
                    {
                        prop.SetValue(Settings, prop.Converter.ConvertFromInvariantString(Convert.ToString(value)));
                        hasChanged = true;
                    }
                }
                // Writes back only when the version check or a property override changed
                // something.
                if (hasChanged)
                    SettingsDatabase.SaveItemAsync(Settings);
            };
            CrossFirebasePushNotification.Current.OnNotificationOpened += (s, p) =>
            {
                try
                {
                    // Opens the pushed urlPage. A malformed URI throws in the Uri constructor, and
                    // that exception is silently ignored.
                    if (p.Data.TryGetValue("urlPage", out object link) && !string.IsNullOrEmpty(Convert.ToString(link)))
                    {
                        Device.OpenUri(new Uri(Convert.ToString(link)));
                    }
                }
                catch (Exception)
                {
                }
            };
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }

        static Label labelInfo;
        static bool hasInternet;
        /// <summary>
        /// True while an alert is on screen. Both the timer path and CheckIfInternetAlertAsync
        /// check it before showing another alert.
        /// </summary>
        static bool noInterShow = false;
        static Timer timer;
        static Page currentPage;
        public static void StatrtCheckIfInternet(Label label, Page page)
        {
            labelInfo = label;
            label.Text = Constants.NoInternetText;
            label.IsVisible = false;
            hasInternet = true;
            currentPage = page;

            // Only the first call creates the timer (first tick after 10 ms, then every 3000 ms).
            // Later calls just replace the label and page it reports to.
            if (timer == null)
            {
                TimerCallback callback = (e) =>
                {
                    CheckIfInternetOverTimeAsync();
                };
                timer = new Timer(callback, null, 10, (int)TimeSpan.FromSeconds(3).TotalMilliseconds);
            }
        }

        static void CheckIfInternetOverTimeAsync()
        {
            var networkConnection = DependencyService.Get<itMobileApp.Data.INetworkConnection>();
            networkConnection.CheckNetworkConnexction();

            if (!networkConnection.IsConnected)
            {
                // UI work is sent to the main thread. The alert appears only on the change from
                // connected to disconnected, because hasInternet is cleared here and set again
                // only once a check succeeds.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (hasInternet && !noInterShow)
                    {
                        hasInternet = false;
                        labelInfo.IsVisible = true;
                        await ShowDisplayAlert();
                    }
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    hasInternet = true;
                    labelInfo.IsVisible = false;
                });
            }
        }

        /// <summary>
        /// A one-shot check that touches no UI and no monitor state.
        /// </summary>
        public static bool ChekIfInternet()
        {
            var networkConnection = DependencyService.Get<itMobileApp.Data.INetworkConnection>();
            networkConnection.CheckNetworkConnexction();
            return networkConnection.IsConnected;
        }


        /// <summary>
        /// Returns false when offline and shows an alert unless one is already open.
        /// </summary>
        public static async Task<bool> CheckIfInternetAlertAsync()
        {
            var networkConnection = DependencyService.Get<itMobileApp.Data.INetworkConnection>();
            networkConnection.CheckNetworkConnexction();
            if (!networkConnection.IsConnected)
            {
                
                if (!noInterShow)
                {
                    await ShowDisplayAlert();
                }
                return false;
            }
            return true;
        }

        static async Task ShowDisplayAlert()
        {
            // The flag stays set until the user dismisses the alert, which keeps the timer from
            // opening duplicates.
            noInterShow = true;
            await currentPage.DisplayAlert("Internet", "Vous n'êtes pas connecté a internet", "Ok");
            noInterShow = false;
        }

        /// <summary>
        /// Turns null into an empty string, a DateTime into "dd/MM/yyyy HH:mm", and a decimal into
        /// two decimals plus " DA". For example, 12.5m becomes "12.50 DA".
        /// </summary>
        string getFormatedValue(object value)
        {
            if (value == null)
                return "";
            var val = value.ToString();
            if (value is DateTime)
                val = $"{value:dd/MM/yyyy HH:mm}";
            else if (value is decimal)
                val = string.Format("{0:F2} DA", value);
            else
                val = $"{value}";
            return val;
        }
    }
}
