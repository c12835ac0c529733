/*
 * Handles the password-recovery screen: the confirm button sends the entered email through the
 * data controller's client API and reports the outcome in alerts, while the back button closes
 * this modal page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace TravelApp.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecuperarPass : ContentPage {
        private DataController Datos = new DataController();
        public RecuperarPass() {
            InitializeComponent();
            btnConfirmar.Clicked += BtnConfirmar_Clicked;
            btnVolver.Clicked += (sender, e) => Navigation.PopModalAsync();
        }
        private async void BtnConfirmar_Clicked(object sender, EventArgs e) {
            // Disabling the whole page blocks repeated taps until the request and its alert
            // finish.
            IsEnabled = false;
            aiLoading.IsVisible = true;
            try {
                if (!string.IsNullOrEmpty(entryEmail.Text)) {
                    // A false result is reported as an unregistered email.
                    bool respuesta = await Datos.API.Cliente.RecuperarPass(entryEmail.Text); //RECUPERAR

                    if (respuesta) {
                        await DisplayAlert("Perfecto", "Le hemos enviado al email la nueva contraseña", "Vale");
                        // After the page is popped, the method still continues to the re-enable
                        // lines below.
                        await Navigation.PopModalAsync();
                    }
                    else
                        await DisplayAlert("¡Vaya!", "El correo que has introducido no está registrado", "Vale");
                }
                else
                    await DisplayAlert("¡Vaya!", "Debe introducir su email", "Vale");
            } catch (Exception) {
                // Connection errors are caught here, so the spinner hides before the alert and the
                // page is still re-enabled afterwards.
                aiLoading.IsVisible = false;
                await DisplayAlert("¡Vaya!", "Ha habido algún error en la conexión", "Vale");
            }
            aiLoading.IsVisible = false;
            IsEnabled = true;
        }
    }
}
