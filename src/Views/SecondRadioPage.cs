/*
 * Second radio's tab: reuses FirstRadioPage whole, overriding only the stream and info URLs,
 * RadioId and the media file's album art from App.Settings.
 */
namespace AlsaTor.Views
{
    public class SecondRadioPage : FirstRadioPage
    {
        public override string UrlRadio { get { return App.Settings.Radio2Url; } }
        public override string UrlRadioInfos { get { return App.Settings.Radio2InfosUrl; } }

        internal override void Init()
        {
            base.Init();
            RadioId = "galdetra2";
            mediaFile.Metadata.AlbumArtUri = App.Settings.Radio2IconUrl;
        }
    }
}
