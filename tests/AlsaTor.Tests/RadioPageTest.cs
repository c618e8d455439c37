using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using AlsaTor.Phone;
using Xamarin.Forms;
using Xunit;

namespace AlsaTor.Tests
{
    public class RadioPageTest : PhoneTest
    {
        readonly HttpListener status = new HttpListener();
        string json = "{}";

        // Serves the Icecast status JSON that Radio1InfosUrl points at, polled at once and often.
        public RadioPageTest()
        {
            // Port 0 lets the OS pick a free port; the probe listener is stopped at once so
            // HttpListener can bind that same number.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();
            status.Prefixes.Add(url);
            status.Start();
            // Serves on a background task while the listener runs; each request gets json as it
            // stands at that moment, whatever the path.
            Task.Run(async () =>
            {
                while (status.IsListening)
                {
                    var context = await status.GetContextAsync();
                    var body = Encoding.UTF8.GetBytes(json);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            App.Settings.Radio1InfosUrl = url + "status-json.xsl";
            App.Settings.RtvInfosDueTime = 10;
            App.Settings.RtvInfosPeriodeTime = 100;
        }

        /// <summary>
        /// For example, Status("[a,b]") gives {"icestats":{"source":[a,b]}}, so source is either
        /// one mount object or an array of them.
        /// </summary>
        static string Status(string source) => $"{{\"icestats\":{{\"source\":{source}}}}}";

        /// <summary>
        /// Mount("galdetra1", "Ahmed - Lesson 3", 12) yields a listenurl ending in /galdetra1, the
        /// name a page matches against its RadioId.
        /// </summary>
        static string Mount(string name, string title, int listeners) =>
            $"{{\"listenurl\":\"http://stream.example:8000/{name}\",\"title\":\"{title}\",\"listeners\":{listeners}}}";

        static string Text(string name) => OnScreen<Label>(name).Text;

        /// <summary>
        /// Author, title and listener count joined by bars: "Ahmed - Lesson 3" with 12 listeners
        /// reads "Ahmed|Lesson 3|12".
        /// </summary>
        static string Labels() => $"{Text("lbl_SoundAuthor")}|{Text("lbl_SoundTitle")}|{Text("lbl_NbrListeners")}";

        static string Source(string name) => ((FileImageSource)OnScreen<Image>(name).Source).File;

        [Fact]
        public void PlayPausePlaysEachRadiosStream()
        {
            Program.Start();
            Program.Run("tap ImageBtn");
            Assert.Contains("play http://stream.example:8000/channel1", Output);
            Assert.Equal("pic_pause.png", Source("ImageBtn"));

            Program.Run("tap ImageBtn");
            Assert.EndsWith("stop\n", Output);
            Assert.Equal("pic_playd.png", Source("ImageBtn"));

            // The pages are built again while the shared player plays: a tap stops it.
            Program.Run("tap ImageBtn");
            Program.App.MainPage.SendDisappearing();
            Program.Start();
            Assert.Equal("pic_pause.png", Source("ImageBtn"));
            Program.Run("tap ImageBtn");
            Assert.EndsWith("stop\n", Output);

            // Tab 2 is SecondRadioPage, so the tap plays its own stream.
            Program.Run("tab 2");
            Program.Run("tap ImageBtn");
            Assert.Contains("play http://stream.example:8010/channel2", Output);
            Program.Run("tap ImageBtn");
        }

        [Fact]
        public void NowPlayingShowsThisRadiosMountOnly()
        {
            json = Status($"[{Mount("galdetra2", "Other - Talk", 3)},{Mount("galdetra1", "Ahmed - Lesson 3", 12)}]");
            Program.Start();
            Assert.Equal("Ahmed|Lesson 3|12", Eventually(Labels, labels => labels == "Ahmed|Lesson 3|12"));

            json = Status(Mount("galdetra1", "Ahmed - Lesson 4", 7));
            Assert.Equal("Ahmed|Lesson 4|7", Eventually(Labels, labels => labels == "Ahmed|Lesson 4|7"));

            json = Status($"[{Mount("galdetra2", "Other - Talk", 3)}]");
            // With only the other radio's mount listed, all three labels clear.
            Assert.Equal("||", Eventually(Labels, labels => labels == "||"));
        }

        [Fact]
        public void NewTitleWhilePlayingUpdatesTheNotification()
        {
            json = Status(Mount("galdetra1", "Ahmed - Lesson 3", 12));
            Program.Start();
            Eventually(Labels, labels => labels == "Ahmed|Lesson 3|12");
            Program.Run("tap ImageBtn");

            json = Status(Mount("galdetra1", "Ahmed - Lesson 4", 12));
            Assert.Contains("notification: Ahmed - Lesson 4", Eventually(() => Output, output => output.Contains("Lesson 4")));

            // A title with no " - " leaves the author empty and puts the whole text in the title
            // label.
            json = Status(Mount("galdetra1", "News", 12));
            Assert.Equal("|News|12", Eventually(Labels, labels => labels == "|News|12"));
            Program.Run("tap ImageBtn");
        }

        [Fact]
        public void ShareSendsTheStoreLink()
        {
            Program.Start();
            Program.Run("tap ImageBtnShare");
            Assert.Contains("share: إذاعة talvevel السلفية https://play.google.com/store/apps/details?id=org.mirator.AndroidApp", Output);
        }

        [Fact]
        public void ForumOpensMountadaUrl()
        {
            Program.Start();
            Program.Run("tap ImageBtnNavigate");
            Assert.Contains("open https://station.example/vb/", Eventually(() => Output, output => output.Contains("open ")));
        }

        public override void Dispose()
        {
            // Stopping the listener frees the port and makes the pending GetContextAsync fail,
            // which ends the serving task.
            base.Dispose();
            status.Stop();
        }
    }
}
