/*
 * Registration page whose name, surname, DNI and email entries are bound to one Cliente instance,
 * so typed text goes straight into the model. On confirm, the handler disables the page and shows
 * a loading indicator. It then checks that the email matches its confirmation, validates the model
 * and sends it to the registration API. A returned IdCliente of zero is reported as an already
 * registered email, and any exception is reported as a connection error. After that, the page is
 * re-enabled.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TravelApp.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Registro : ContentPage {

        private DataController Datos = new DataController();

        /// <summary>
        /// This is the one model that every binding writes into, that CheckData validates and that
        /// is sent to the API.
        /// </summary>
        private Model.Cliente cliente = new Model.Cliente();

        public Registro() {
            this.InitializeComponent();
            this.entryNombre.BindingContext = cliente;
            this.entryNombre.SetBinding(Entry.TextProperty, "Nombre");
            this.entryApellidos.BindingContext = cliente;
            this.entryApellidos.SetBinding(Entry.TextProperty, "Apellidos");
            this.entryDNI.BindingContext = cliente;
            this.entryDNI.SetBinding(Entry.TextProperty, "DNI");
            this.entryEmail.BindingContext = cliente;
            this.entryEmail.SetBinding(Entry.TextProperty, "Email");
            this.btnConfirmar.Clicked += BtnConfirmar_Clicked;
            this.btnVolver.Clicked += (object sender, System.EventArgs e) =>
            {
                Navigation.PopModalAsync();
            };
        }

        private async void BtnConfirmar_Clicked(object sender, System.EventArgs e)
        {
            // Disabling the page blocks repeat taps while the awaited calls run; the end of the
            // handler restores it.
            this.IsEnabled = false;
            this.aiLoading.IsVisible = true;
            try
            {
                // entryEmailConfirm has no binding, so its text is compared with the email entry's
                // text rather than with the model.
                if(entryEmail.Text!=entryEmailConfirm.Text) {
                    await DisplayAlert("¡Vaya!", "Los emails indicados no coinciden. Revíselo por favor", "Vale");
                    
                } else if(cliente.CheckData()) {
                    var registro = await this.Datos.API.Cliente.RegistrarCliente(cliente);
                    // A zero id in the response means the server refused the registration, which
                    // is shown as a duplicate email.
                    if(registro.IdCliente != 0) {
                        await DisplayAlert("Gracias por su solicitud de registro.", "Le enviaremos por email los datos de acceso para poder iniciar sesión en la aplicación", "Vale");
                        await Navigation.PopModalAsync();
                    } else {
                        await DisplayAlert("¡Vaya!", "El correo que has introducido ya ha sido registrado...", "Vale");
                    }
                    
                } else {
                    await DisplayAlert("¡Vaya!", cliente.GetDataError(), "Vale");
                }
                
            }
            catch (Exception)
            {
                aiLoading.IsVisible = false;
                await DisplayAlert("¡Vaya!", "Ha habido algún error en la conexión", "Vale");
            }

            this.aiLoading.IsVisible = false;
            this.IsEnabled = true;
        }
    }
}
