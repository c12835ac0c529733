/*
 * Lists the stored client's package reservations, reloading them behind a loading indicator every
 * time the page appears. Tapping a row opens that package's details, and the back button swaps
 * this page for the package list.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TravelApp.Model;
using Plugin.VersionTracking;

namespace TravelApp.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MisReservas : ContentPage
	{
		DataController Datos = new DataController();
		PropertiesVM prop = new PropertiesVM();

		public MisReservas()
		{
			InitializeComponent();
			lvReservas.ItemTapped += LvReservas_ItemTapped;
		}
		private async void Preparar()
		{
			try
			{
                List<ReservaPaquete> paquetes = await Datos.API.Paquete.GetReservaPaquetes((int)prop.GetProperty("IdCliente"));

				lvReservas.ItemsSource = paquetes;

				aiLoading.IsVisible = false;
				Contenido.IsVisible = true;
			}
			catch (Exception)
			{
				aiLoading.IsVisible = false;
				await DisplayAlert("¡Vaya!", "Ha habido algún error en la conexión", "Vale");
			}
		}

		private async void LvReservas_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			// Disabling the page while the push is awaited stops a second tap from opening another
			// detail page.
			IsEnabled = false;
			((ListView)sender).SelectedItem = null;

			await Navigation.PushAsync(new PaqueteDetalles(((ReservaPaquete)e.Item).PaqueteId));
			IsEnabled = true;
		}

		protected override void OnAppearing()
		{
			aiLoading.IsVisible = true;
			Contenido.IsVisible = false;
			Preparar();
			base.OnAppearing();
		}
        protected override bool OnBackButtonPressed()
        {
            // Back swaps this page for the package list, and returning true cancels the default
            // back navigation.
            Navigation.PushAsync(new Paquetes());
            Navigation.RemovePage(this);
            return true;
        }
    }
}
