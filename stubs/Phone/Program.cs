// The stand-in phone: sets the platform up, starts the real App and reads the user's commands from
// standard input, one a line (README.md lists them).
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;

namespace AlsaTor.Phone
{
    public static class Program
    {
        public static App App { get; private set; }

        public static void Main()
        {
            Platform.SetUp();
            Start();
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                try
                {
                    Run(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
                // Lets what the command started in the background (a link, a save) finish.
                Thread.Sleep(100);
            }
            lock (Platform.MainThread)
                App.SendSleep();
        }

        /// <summary>
        /// On a phone the platform enables pages and sends Appearing when it shows them; here Start
        /// does both by hand for the root and every tab, under the MainThread lock.
        /// </summary>
        public static App Start()
        {
            lock (Platform.MainThread)
            {
                App = new App();
                App.SendStart();
                App.MainPage.IsPlatformEnabled = true;
                if (App.MainPage is TabbedPage tabs)
                    foreach (var page in tabs.Children)
                        page.IsPlatformEnabled = true;
                App.MainPage.SendAppearing();
                PrintPage();
                return App;
            }
        }

        public static void Run(string command)
        {
            var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.FirstOrDefault() == "wait")
                Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)));
            else if (words.Length > 0)
                lock (Platform.MainThread)
                    Run(words);
        }

        static void Run(string[] words)
        {
            switch (words[0])
            {
                case "show":
                    foreach (var field in Fields(Screen.GetType()))
                        Console.WriteLine(Describe(field.Name, field.GetValue(Screen) as View));
                    break;
                case "tap":
                    var view = Screen.FindByName<View>(words[1]) ?? throw new ArgumentException("no view " + words[1]);
                    if (view is IButtonController button)
                        button.SendClicked();
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                        tap.SendTapped(view);
                    break;
                case "tab":
                    var menu = (TabbedPage)App.MainPage;
                    menu.CurrentPage.SendDisappearing();
                    menu.CurrentPage = menu.Children[int.Parse(words[1]) - 1];
                    menu.CurrentPage.SendAppearing();
                    PrintPage();
                    break;
                case "push":
                    CrossFirebasePushNotification.Current.Receive(Data(words));
                    break;
                case "open":
                    CrossFirebasePushNotification.Current.Open(Data(words));
                    break;
                default:
                    throw new ArgumentException("unknown command " + words[0]);
            }
        }

        static Page Screen => App.MainPage is TabbedPage tabs ? tabs.CurrentPage : App.MainPage;

        static void PrintPage()
        {
            var tab = App.MainPage is TabbedPage tabs ? " / " + tabs.CurrentPage.GetType().Name : "";
            Console.WriteLine($"page: {App.MainPage.GetType().Name}{tab}");
        }

        // The x:Name'd views: the fields that XAML generates, the base page's first.
        static IEnumerable<FieldInfo> Fields(Type type) =>
            (type.BaseType == null ? Enumerable.Empty<FieldInfo>() : Fields(type.BaseType)).Concat(
                type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .Where(f => f.IsDefined(typeof(GeneratedCodeAttribute)) && typeof(View).IsAssignableFrom(f.FieldType)));

        static string Describe(string name, View view)
        {
            var line = $"{name} visible={view.IsVisible}";
            if (view is Label label)
                return line + " text=" + label.Text;
            if (view is Button button)
                return line + " text=" + button.Text;
            if (view is Image image)
                return line + " source=" + (image.Source as FileImageSource)?.File;
            return line;
        }

        static Dictionary<string, object> Data(string[] words) =>
            words.Skip(1).Select(w => w.Split('=', 2)).ToDictionary(kv => kv[0], kv => (object)(kv.Length > 1 ? kv[1] : ""));
    }
}
