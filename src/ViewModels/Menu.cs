/*
 * Tabbed root page holding the two radio pages, with the first radio as the first tab.
 */
using AlsaTor.Views;
using Xamarin.Forms;

namespace AlsaTor.ViewModels
{
    public class Menu : TabbedPage
    {
        public Menu()
        {
            Children.Add(new FirstRadioPage());
            Children.Add(new SecondRadioPage());
        }
    }
}
