/*
 * Fetches the directory list into the list view when the page is built, hides the loading
 * indicator either way, and alerts on failure; tapping an item opens Paquetes for it, and Back
 * swaps this page for a default Paquetes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TravelApp.Pages
{
    public partial class Categorias : ContentPage
    {
        DataController Datos = new DataController();
        public Categorias()
        {
            InitializeComponent();
            // Preparar is async void, so the constructor returns before loading ends.
            Preparar();
        }

        async void Preparar() {
            try
            {
                LvCategorias.ItemsSource = await Datos.API.Directorio.GetDirectorios();
                // The tap handler is attached only after a successful load.
                LvCategorias.ItemTapped += LvCategorias_ItemTapped;
                aiLoading.IsVisible = false;
                LvCategorias.IsVisible = true;
            }
            catch (Exception)
            { 
                aiLoading.IsVisible = false;
                await DisplayAlert("¡Vaya!", "Ha habido algún error en la conexión", "Vale");
            }
        }

        async void LvCategorias_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Disabling the page blocks extra taps from pushing duplicate pages.
            IsEnabled = false;
            TravelApp.Model.Directorio currentItem = (TravelApp.Model.Directorio)e.Item;
            await Navigation.PushAsync(new Paquetes(currentItem.IdDirectorio, currentItem.Nombre));
            IsEnabled = true;
        }

        protected override bool OnBackButtonPressed()
        {
            Navigation.PushAsync(new Paquetes());
            // Removing this page keeps it out of the back stack.
            Navigation.RemovePage(this);
            return true;
        }

    }
}
