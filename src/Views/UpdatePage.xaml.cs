/*
 * Page the app opens when an update is required; its button opens the app's store listing through
 * Device.OpenUri.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlsaTor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdatePage : ContentPage
    {
        public UpdatePage()
        {
            InitializeComponent();
        }

        private void UpdateBtnClicked(object sender, EventArgs args)
        {
            Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=org.mirator.AndroidApp"));
        }
    }
}
