/*
 * Loads contact details from the API when the page is built, shows them in three labels, and lets
 * taps open the phone dialer or mail client with those values. The back button swaps this page for
 * the packages page.
 */
using System;
using TravelApp.Layout;
using TravelApp.Model;
using TravelApp.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TravelApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Contacto : ContentPage
    {
        /// <summary>
        /// Stays null until the load succeeds, so the tap handlers do nothing before then or after
        /// a failed load.
        /// </summary>
        ContactoAPI oContacto;

        DataController Datos = new DataController();

        public Contacto()
        {
            InitializeComponent();
            // The constructor does not await this, so the labels fill in after the page appears.
            GetDatosContacto();
        }

        private async void GetDatosContacto()
        {
            try
            {
                this.oContacto = await Datos.API.Appconfiguracion.GetDatosContacto();

                labEmail.Text = "Email: " + oContacto.Email;
                labTelefono.Text = "Teléfono: " + oContacto.Telefono;
                labDireccion.Text = "Dirección: " + oContacto.Direccion;
            }
            catch (Exception)
            {
                // On any exception the labels keep their XAML text and oContacto stays null.
                await DisplayAlert("¡Vaya!", "Ha habido algún error en la conexión", "Vale");
            }
        }

        private void OnTapTelefono(object sender, EventArgs e)
        {
            if (oContacto == null) return;
            Device.OpenUri(new Uri("tel:" + oContacto.Telefono));
        }

        private void OnTapEmail(object sender, EventArgs e)
        {
            if (oContacto == null) return;
            Device.OpenUri(new Uri("mailto:" + oContacto.Email));
        }

        void IbWeb_Clicked(object sender, EventArgs e, string url)
        {
            Device.OpenUri(new Uri(url));

        }

        protected override bool OnBackButtonPressed()
        {
            // Pushing first and then removing this page leaves the packages page where the contact
            // page was in the stack.
            Navigation.PushAsync(new Pages.Paquetes());
            Navigation.RemovePage(this);

            // Returning true stops the default back navigation from also popping a page.
            return true;
        }
    }
}
