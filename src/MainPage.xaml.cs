/*
 * Start-up page showing the configured company logo until App swaps in MDPage.
 */
using Xamarin.Forms;

namespace TravelApp
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
            imgLogoEmpresa.Source = GlobalVariables.LogoEmpresa;
        }
    }
}
