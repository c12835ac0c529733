/*
 * Login screen that checks an email and password against the API and, on success, stores the
 * returned client data as app properties. Preparar builds the LoginVM, binds the two entries to it
 * and wires the buttons, so every constructor must call it. BtnAcceder_Clicked runs the check, and
 * the VieneDeReserva flag picks where to go afterwards. The back button swaps this page for
 * Paquetes.
 */
using System;
using TravelApp.Model;
using TravelApp.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TravelApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        LoginVM viewModel;
        /// <summary>
        /// Set only through the bool constructor; after a successful login it chooses between
        /// returning to the previous page and rebuilding the main page.
        /// </summary>
        bool VieneDeReserva = false;
        PropertiesVM prop = new PropertiesVM();
        DataController Datos = new DataController();

        public Login()
        {
            Preparar();
        }

        public Login(bool DeReserva)
        {
            VieneDeReserva = DeReserva;
            Preparar();
        }

        private void Preparar()
        {
            viewModel = new LoginVM();

            // The view model is assigned before InitializeComponent, so bindings declared in the
            // XAML find it when the page is built.
            BindingContext = viewModel;
            InitializeComponent();

            // Falls back to the bundled image when no company logo is set, whether null or empty.
            imgLogo.Source = string.IsNullOrEmpty(GlobalVariables.LogoEmpresa) ? "imgnodisponible.png" : GlobalVariables.LogoEmpresa;

            entryEmail.BindingContext = viewModel;
            // Entry.Text binds two-way by default, so typing updates viewModel.Email and
            // viewModel.Clave, which the click handler reads.
            entryEmail.SetBinding(Entry.TextProperty, "Email");

            entryClave.BindingContext = viewModel;
            entryClave.SetBinding(Entry.TextProperty, "Clave");

            btnAcceder.Clicked += BtnAcceder_Clicked;

            btnRegister.Clicked += (sender, e) =>
            {
                Navigation.PushModalAsync(new Registro());
            };

            btnRecuperar.Clicked += (sender, e) =>
            {
                Navigation.PushModalAsync(new RecuperarPass());
            };

        }

        private async void BtnAcceder_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The button stays hidden and Loading stays shown until a path that keeps the user
                // on this page restores them.
                btnAcceder.IsVisible = false;
                Loading.IsVisible = true;
                bool esValido = false;
                Cliente c = null;

                // The API is called only when both values are non-null; otherwise the missing-data
                // alert is shown.
                if (viewModel.Email != null && viewModel.Clave != null)
                {
                    esValido = true;
                    c = new Cliente(viewModel.Email, viewModel.Clave);
                }

                /*Comprobar si el usuario/clave existe */
                if (esValido)
                {
                    c = await Datos.API.Cliente.GetCliente(c.Email, c.Clave);

                    // An IdCliente of 0 means no matching account.
                    if (c.IdCliente != 0)
                    {
                        prop.SetProperty("Nombre", c.Nombre);
                        prop.SetProperty("Apellidos", c.Apellidos);
                        prop.SetProperty("DNI", c.DNI);
                        prop.SetProperty("Email", c.Email);
                        prop.SetProperty("Clave", c.Clave);
                        prop.SetProperty("IdCliente", c.IdCliente);
                        // IsLogin marks the session as logged in, next to the client's stored
                        // fields.
                        prop.SetProperty("IsLogin", true);

                        if (VieneDeReserva)
                        {
                            (Application.Current.MainPage as MDPage)?.Logeado();
                            await Navigation.PopAsync();
                        }
                        else
                            ((App)Application.Current).ShowMainPage();
                    }
                    else
                    {
                        await DisplayAlert("¡Vaya!", "Alguno de los datos introducidos son incorrectos", "Aceptar");
                        Loading.IsVisible = false;
                        btnAcceder.IsVisible = true;
                    }
                }
                else
                {
                    await DisplayAlert("¡Vaya!", "Te ha faltado datos por introducir...", "Aceptar");
                    Loading.IsVisible = false;
                    btnAcceder.IsVisible = true;
                }

            }
            catch (Exception)
            {
                // Any exception, whether from the lookup or from navigation, restores the controls
                // and reports a connection error.
                Loading.IsVisible = false;
                btnAcceder.IsVisible = true;
                await DisplayAlert("¡Vaya!", "Ha habido algún error en la conexión", "Vale");
            }

        }

        protected override bool OnBackButtonPressed()
        {
            Navigation.PushAsync(new Paquetes());
            Navigation.RemovePage(this);
            // Returning true suppresses the default back navigation, since this page has already
            // been replaced by Paquetes.
            return true;
        }
    }
}
