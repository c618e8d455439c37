// Stand-in for the phone's Xamarin.Forms platform, which is not served for Linux. Nothing is drawn:
// it runs the main thread's work under one lock, prints what would open a link or show an alert, and
// answers an alert with its cancel button.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlsaTor.Phone
{
    public class Platform : IPlatformServices, ISystemResourcesProvider
    {
        public static readonly object MainThread = new object();
        static bool ready;

        public static void SetUp()
        {
            if (ready)
                return;
            ready = true;
            Device.PlatformServices = new Platform();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, Platform>();
            MessagingCenter.Subscribe<Page, AlertArguments>(MainThread, Page.AlertSignalName, (page, alert) =>
            {
                Console.WriteLine($"alert: {alert.Title}: {alert.Message} [{alert.Cancel}]");
                alert.SetResult(false);
            });
        }

        public bool IsInvokeRequired => false;
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        /// <summary>
        /// Runs the action at once on the calling thread under MainThread, unlike Android, which
        /// queues it on the UI thread and returns without waiting.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action)
        {
            lock (MainThread)
                action();
        }

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public void OpenUriAction(Uri uri) => Console.WriteLine("open " + uri);
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public Color GetNamedColor(string name) => Color.Default;
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        /// <summary>
        /// Throws here, whereas the phone's platform calls the callback every interval until it
        /// returns false.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
    }
}
