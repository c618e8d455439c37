using System;
using System.IO;
using System.Reflection;
using System.Threading;
using AlsaTor.Phone;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlsaTor.Tests
{
    // Each test starts the app as the phone does, on a new install: an empty data folder, and no
    // database or settings loaded yet. What the phone prints is kept in Output.
    public abstract class PhoneTest : IDisposable
    {
        readonly StringWriter output = new StringWriter();
        protected readonly string DataFolder = Directory.CreateTempSubdirectory().FullName;

        protected PhoneTest()
        {
            Platform.SetUp();
            Console.SetOut(TextWriter.Synchronized(output));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            typeof(App).GetField("settingsDatabase", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            App.Settings = null;
        }

        protected string Output => output.ToString();

        protected static T OnScreen<T>(string name) where T : Element =>
            ((TabbedPage)Program.App.MainPage).CurrentPage.FindByName<T>(name);

        protected string DatabasePath => Path.Combine(DataFolder, Constants.LOCAL_DB_NAME);

        protected static T Eventually<T>(Func<T> value, Func<T, bool> done)
        {
            var result = value();
            for (int i = 0; i < 100 && !done(result); i++)
            {
                Thread.Sleep(50);
                result = value();
            }
            return result;
        }

        public virtual void Dispose()
        {
            Program.App?.MainPage.SendDisappearing();
        }
    }
}
