/*
 * Starts the app: it applies the company configuration chosen by DataController to
 * GlobalVariables, puts its hex colors into the shared resource dictionary, shows MainPage, and
 * then swaps in MDPage once a delayed login check finishes. Login state lives in
 * Application.Current.Properties through PropertiesVM, under keys such as IsLogin, Email and
 * Clave, and is saved on sleep and on resume.
 */
using System;
using TravelApp.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]

namespace TravelApp
{
    public partial class App : Application
    {
        private DataController Datos = new DataController();

        private PropertiesVM prop = new PropertiesVM();

        public App()
        {
            // This must run first, because the color resources below and every DataContext created
            // later read the values it sets.
            GlobalVariables.AsignarConfiguracion(Datos.intEmpresaActual);
            InitializeComponent();

            //Cargando Recursos de estilo
            Application.Current.Resources["MainColor"] = Color.FromHex(GlobalVariables.MainColor);
            Application.Current.Resources["AlterColor"] = Color.FromHex(GlobalVariables.AlterColor);
            Application.Current.Resources["TituloTextColor"] = Color.FromHex(GlobalVariables.TituloTextColor);
            Application.Current.Resources["TextColor"] = Color.FromHex(GlobalVariables.TextColor);
            Application.Current.Resources["BotonTextColor"] = Color.FromHex(GlobalVariables.BotonTextColor);

            // This call is not awaited, so the constructor goes on to show MainPage, and the check
            // replaces that page after its one-second delay.
            ComprobarLogin();

            MainPage = new MainPage();
        }

        //Comprobar Login
        private async System.Threading.Tasks.Task ComprobarLogin()
        {
            await System.Threading.Tasks.Task.Delay(1000);
            try
            {
                // Every branch ends on MDPage and only differs in whether IsLogin is cleared. A
                // rejected stored login or an absent flag resets IsLogin to false, while an
                // exception from the server call leaves it as it was.
                if (prop.CheckProperty("IsLogin", true))
                {
                    var uemail = (string)prop.GetProperty("Email");
                    var upass = (string)prop.GetProperty("Clave");
                    var resultado = await Datos.API.Cliente.CheckCliente(uemail, upass);
                    if (resultado == true)
                    {
                        ShowMainPage();
                        return;
                    }
                    else
                    {
                        prop.SetProperty("IsLogin", false);
                        ShowMainPage();
                    }
                }
                else
                {
                    prop.SetProperty("IsLogin", false);
                    ShowMainPage();
                }
            }
            catch (Exception)
            {
                ShowMainPage();
            }
        }

        public void ShowMainPage()
        {
            MainPage = new MDPage();
        }

        public void ShowLoginPage()
        {
            MainPage = new Login();
        }

        public void Logout()
        {
            // Writing null under each key, rather than removing it, means ExistsProperty still
            // reports these keys afterwards.
            prop.SetProperty("IsLogin", false);
            prop.SetProperty("IdCliente", null);
            prop.SetProperty("Nombre", null);
            prop.SetProperty("Apellidos", null);
            prop.SetProperty("DNI", null);
            prop.SetProperty("Email", null);
            prop.SetProperty("Clave", null);

            ShowMainPage();
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
            Current.SavePropertiesAsync();
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
            Current.SavePropertiesAsync();
        }

    }
}
