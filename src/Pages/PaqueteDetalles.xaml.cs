/*
 * Shows one travel package: the constructor starts an unawaited load that fetches the package by
 * id and fills the title, cover image, HTML description and price labels, then swaps the loading
 * indicator for the content. The reserve button opens a Reserva page for the stored id.
 */
using System;
using TravelApp.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TravelApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaqueteDetalles : ContentPage
    {
        DataController Datos = new DataController();
        PropertiesVM prop = new PropertiesVM();
        int idpaquete;

        public PaqueteDetalles(int id)
        {
            InitializeComponent();
            Preparar(id);

            BtnReservar.Clicked += BtnReservar_Clicked;
        }


        async void Preparar(int id)
        {
            try
            {
                // Assigned before the first await, so the id is already set when the constructor
                // returns.
                idpaquete = id;

                var paquete = await Datos.API.Paquete.GetPaquete(idpaquete);

                this.Title = paquete.Titulo;
                iPortada.Source = paquete.Imagen;
                // Keeps a 320:200 aspect ratio, so a page 640 wide gives a cover 400 high.
                iPortada.HeightRequest = 200 * Application.Current.MainPage.Width / 320;

                if (paquete.PagoOnline)
                {
                    BtnReservar.Text = "Comprar";
                }

                DescripcionHTML.Source = new HtmlWebViewSource { Html = paquete.Descripcion };

                // The earlier price appears only when the discounted price is lower.
                if (paquete.PrecioDescuento < paquete.Precio)
                {
                    LbPrecioAntes.Text = "Precio reducido, antes " + paquete.PrecioString;
                    LbPrecio.Text = paquete.PrecioDescuentoString;
                }
                else
                {
                    LbPrecio.Text = paquete.PrecioDescuentoString;
                }


                
                aiLoadingMain.IsVisible = false;
                Contenido.IsVisible = true;

            }
            catch (Exception)
            {
                // On failure the content stays hidden and only the alert is shown.
                aiLoadingMain.IsVisible = false;
                await DisplayAlert("¡Vaya!", "Ha habido algún error en la conexión", "Vale");
            }
        }

        async void BtnReservar_Clicked(object sender, EventArgs e)
        {
            // Disabling the page stops repeated taps from pushing several Reserva pages while the
            // push is awaited.
            IsEnabled = false;
            await Navigation.PushAsync(new Reserva(idpaquete));
            IsEnabled = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
