/*
 * Runs a radio player page. It builds one remote audio MediaFile for the stream URL, drives the
 * play/pause button and the waiting image from the shared player's status events, and polls a JSON
 * status endpoint to show the current title, author and listener count. The constructor must call
 * InitializeComponent before Init, because Init uses the row bound from the XAML. While the page
 * is shown, a static timer runs GetRadioInfos on a thread pool thread, and every label and
 * metadata change is sent to the main thread. On leaving, an existing timer is disposed, the
 * labels are cleared and media notifications are stopped.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlsaTor.Services;
using AlsaTor.ViewModels;
using AlsaTor.Models;
using Plugin.MediaManager;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading;
using Plugin.MediaManager.Abstractions.Enums;
using Plugin.MediaManager.Abstractions;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Plugin.MediaManager.Abstractions.EventArguments;
using Plugin.MediaManager.Abstractions.Implementations;
using FFImageLoading.Forms;

namespace AlsaTor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FirstRadioPage : ContentPage
    {
        /// <summary>
        /// Only PlaySound flips this, and only after Stop or Play returns without throwing. If
        /// either throws, the flag keeps its old value and the catch rebuilds the button from it.
        /// </summary>
        private bool playing = false;
        /// <summary>
        /// Static, so one timer is shared by every instance of this page and of derived pages.
        /// Whichever page appears while it is null creates it and binds it to its own URL and
        /// labels.
        /// </summary>
        static Timer timerRadioInfo;
        public MediaFile mediaFile;
        public CachedImage Logo { get; set; }

        public RowDefinition RadioTitleRow{ get; set; }
 
        /// <summary>
        /// Virtual, so a derived page can read another stream and status URL. Init and PlaySound
        /// read it again each time instead of caching it.
        /// </summary>
        public virtual string UrlRadio { get { return App.Settings.Radio1Url; } }
		public virtual string UrlRadioInfos { get { return App.Settings.Radio1InfosUrl; } }
        public string RadioId { get; set; }


		public FirstRadioPage()
        {
            InitializeComponent();

            Logo = Img_RadioLogo;
            RadioTitleRow =Row_bandeTitle;
            // The shared player may already be playing when this page is built, so the initial
            // button reflects its real status, and the playing flag is set when it plays this radio.
            playing = CrossMediaManager.Current.AudioPlayer.Status == MediaPlayerStatus.Playing && CrossMediaManager.Current.MediaQueue.Current?.Url == UrlRadio;
            ImageBtn.Source = CrossMediaManager.Current.AudioPlayer.Status == MediaPlayerStatus.Playing ? "pic_pause.png" : "pic_playd.png";
            Init();
        }

		internal virtual void Init()
		{
            // Matched as a substring of each mount's listenurl in GetRadioInfos to pick this
            // radio's entry.
            RadioId = "galdetra1";
			
			mediaFile = new MediaFile
			{
				Type = MediaFileType.Audio,
				Availability = ResourceAvailability.Remote,
				Url = UrlRadio,
				MetadataExtracted = false
			};
			mediaFile.Metadata.AlbumArtUri = App.Settings.Radio1IconUrl;
			// A trimmed title can never equal a single space. So the first non-empty title fetched
			// counts as a change and refreshes the notification.
			mediaFile.Metadata.Title = " ";
            mediaFile.Metadata.Artist = " ";


            // Tablets get a fixed title row height of 100.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                RadioTitleRow.Height = 100;
            }

            // The handler reacts to every status change of the shared player, whatever media is
            // loaded.
            CrossMediaManager.Current.AudioPlayer.StatusChanged += PlayerStatusChanged;
		}

        public void PlayerStatusChanged(object sender, StatusChangedEventArgs e){
			// Loading and buffering replace the button with a blank image and show the waiting
			// image. Every other status hides it, and the button shows pause only for Playing.
			if (e.Status == MediaPlayerStatus.Loading || e.Status == MediaPlayerStatus.Buffering)
			{
				Img_Waiting.IsVisible = true;
				ImageBtn.Source = "pic_empty.png";
			}
			else
			{
				Img_Waiting.IsVisible = false;
                ImageBtn.Source = (e.Status == MediaPlayerStatus.Playing) ? "pic_pause.png" : "pic_playd.png";
			}
     
        }

        /// <summary>
        /// Asynchronously autorefresh.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.StatrtCheckIfInternet(Lbl_NoInternet, this);
            // A timer is created only when none exists. OnDisappearing sets it back to null, so
            // each appearance starts a fresh one.
            StatrtCheckRadioInfos(UrlRadioInfos, lbl_SoundTitle, lbl_SoundAuthor, lbl_NbrListeners);

            PlayTitle();
        }

        public async void PlayTitle(){
        }

		protected override void OnDisappearing()
		{
            base.OnDisappearing();

            // Notifications are stopped only while a poll timer exists. StopInfosThread itself
            // needs a non-null timer.
            if (timerRadioInfo != null){
                StopInfosThread();
                CrossMediaManager.Current.MediaNotificationManager.StopNotifications();
            }
		}

		private async void NavigateBtnClicked(object sender, System.EventArgs args)
        {
            await Task.Run(() => { 
                Device.OpenUri(new Uri(App.Settings.MountadaUrl)); 
            });
		}

		private async void ShareBtnClicked(object sender, System.EventArgs args)
		{
            // Unsupported platforms return without any feedback.
            if (!CrossShare.IsSupported)
                return;
			
            await CrossShare.Current.Share(new ShareMessage
			{
                Title = "إذاعة talvevel السلفية",
                Text = "",
				Url = "https://play.google.com/store/apps/details?id=org.mirator.AndroidApp"
			});
		}

        private async void playBtnClicked(object sender, System.EventArgs args)
        {
            await PlaySound(sender);
        }

        /// <summary>
        /// Asynchronously play/pause Radio.
        /// </summary>
        private async Task PlaySound(object sender)
        {


            try
            {
                if (playing)
                {
                    await CrossMediaManager.Current.Stop();
                }
                else
                {
                    // The waiting image stays until PlayerStatusChanged reports a status other
                    // than Loading or Buffering.
                    Img_Waiting.IsVisible = true;
                    ImageBtn.Source = "pic_empty.png";
                    
                    // Reassigned before each play so the current value of the virtual UrlRadio is
                    // used.
                    mediaFile.Url = UrlRadio;
                    await CrossMediaManager.Current.Play(mediaFile);

                }

                playing = !playing;
            }
            catch
            {
                Img_Waiting.IsVisible = false;
                ImageBtn.Source = playing ? "pic_pause.png" : "pic_playd.png";
                // A failed play or stop also ends the info poll and clears its labels.
                if (timerRadioInfo != null){
                    StopInfosThread();
                }
            }
        }

		private void StopInfosThread()
		{
			// Would throw on a null timer; both callers check before calling.
			timerRadioInfo.Dispose();
			timerRadioInfo = null;
			lbl_NbrListeners.Text = "";
			lbl_SoundTitle.Text = "";
			lbl_SoundAuthor.Text = "";
		}

		/// <summary>
		/// Starts an other thread Asynchronously to get info of current sound.
		/// </summary>
		private void StatrtCheckRadioInfos(string urlRadioInfos, Label lbl_SoundTitle, Label lbl_SoundAuthor, Label lbl_NbrListeners)
        {
            if(timerRadioInfo == null){
                // System.Threading.Timer does not wait for the async callback, so a download
                // slower than the period can overlap the next tick.
                timerRadioInfo = new Timer(async (e) => {
    				await GetRadioInfos(urlRadioInfos, lbl_SoundTitle, lbl_SoundAuthor, lbl_NbrListeners);
                }, null, App.Settings.RtvInfosDueTime, App.Settings.RtvInfosPeriodeTime);
            }
         

		}

        /// <summary>
        /// Gets current sound info.
        /// </summary>
        private async Task GetRadioInfos(string urlRadioInfos, Label lbl_SoundTitle, Label lbl_SoundAuthor, Label lbl_NbrListeners)
        {
            string result = "";
            // Download and JSON errors fall into the outer catch, which leaves the labels at their
            // last values.
            try
            {
                using (WebClient wc = new WebClient()){
                    result = await wc.DownloadStringTaskAsync(urlRadioInfos);
                }

    			// An empty response skips the update entirely.
    			if (result != "")
    			{
    				// With a single mount, icestats.source is an object rather than an array and
    				// is kept as is. The main-thread check below still requires its listenurl to
    				// contain RadioId.
    				dynamic source = JsonConvert.DeserializeObject<dynamic>(result).icestats.source;

    				dynamic sources = JsonConvert.DeserializeObject<dynamic>(result).icestats.source;
    				// With several mounts, pick the first whose listenurl contains RadioId. For
    				// example, ".../galdetra1" matches RadioId "galdetra1". With no match, source is null.
    				if (sources is JArray && sources.Count > 0)
    				{
    					var indexCurentSource = -1;
    					for (int i = 0; i < sources.Count; i++)
    					{
    						if (sources[i].listenurl.ToString().Contains(RadioId))
    						{
    							indexCurentSource = i;
    							break;
    						}
    					}
    					source = indexCurentSource < 0 ? null : JsonConvert.DeserializeObject<dynamic>(result).icestats.source[indexCurentSource];
    				}

    				// Labels and the notification are changed only on the UI thread, since this
    				// code runs on a pool thread.
    				Device.BeginInvokeOnMainThread(() => {

    					try
    					{
    						// When no mount matches, all three labels are cleared and the metadata
    						// update is skipped.
    						if (source == null || !Convert.ToString(source.listenurl).Contains(RadioId))
    						{
    							lbl_SoundTitle.Text = "";
    							lbl_SoundAuthor.Text = "";
    							lbl_NbrListeners.Text = "";
    							return;
    						}

    						if (source != null && source.listeners != null)
    						{
    							// The dynamic listeners value is converted to int. A failed
    							// conversion lands in the empty catch below and ends this update.
    							int nbrauditor = source.listeners;
    							lbl_NbrListeners.Text = nbrauditor.ToString();
    						}

    						if (source != null && source.title != null)
    						{
    							// The stream title is read as "Author - Title". For example,
    							// "Ahmed - Lesson 3" splits into ["Ahmed ", " Lesson 3"], giving
    							// title "Lesson 3" and author "Ahmed". Later '-' stay in the title. With
    							// no '-', the whole text becomes the title and the author is emptied.
    							string[] titleLabel = source.title.ToString().Split(new[] { '-' }, 2);
                                
    							if (titleLabel.Count() > 0)
    							{
    								lbl_SoundTitle.Text = titleLabel[titleLabel.Count() > 1 ? 1 : 0].Trim();
    							}
    							else
    							{
    								lbl_SoundTitle.Text = "";
    								lbl_SoundAuthor.Text = "";
    								lbl_NbrListeners.Text = "";

    							}
    							lbl_SoundAuthor.Text = titleLabel.Count() > 1 ? titleLabel[0].Trim() : "";
                                
    						}

                            // The old title is kept to detect a change after the labels are copied
                            // into the metadata.
                            string oldtitle = mediaFile.Metadata.Title; 
    						if (mediaFile != null)
    						{
    							mediaFile.Metadata.Title = lbl_SoundTitle.Text;
    							mediaFile.Metadata.Artist = lbl_SoundAuthor.Text;
                                
                                // The notification is refreshed only for a non-empty, changed
                                // title while the player is playing. The title scroll view then
                                // jumps to the label's end without awaiting the scroll.
                                if (!string.IsNullOrEmpty(mediaFile.Metadata.Title) && mediaFile.Metadata.Title != oldtitle && CrossMediaManager.Current.AudioPlayer.Status == MediaPlayerStatus.Playing)
                                {
                                    CrossMediaManager.Current.MediaNotificationManager.UpdateNotifications(mediaFile, CrossMediaManager.Current.AudioPlayer.Status);
                                    TitleScrolBar.ScrollToAsync(lbl_SoundTitle, ScrollToPosition.End, false);
                                }
    						}
    					}
    					catch { }

    				});

    			}
            } catch (Exception e)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    
                });

            }
        }

    }
}
