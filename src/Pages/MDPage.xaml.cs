/*
 * Builds the app's side-menu shell. The master pane holds a tappable menu list plus separate
 * login, contact and logout entries, and the detail pane shows the chosen page inside a
 * NavigationPage coloured from the application resources. The "IsLogin" property, read through
 * PropertiesVM, decides which menu items appear and which of the login/logout entries is visible.
 * Logeado refreshes both after a login, and logging out is handed to App.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.VersionTracking;

namespace TravelApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MDPage : MasterDetailPage
    {
        DataController Datos;
        PropertiesVM prop;
        public MDPage()
        {

            Datos = new DataController();
            // prop must exist before GetMenuList runs two lines below, because that method reads
            // the login flag through it.
            prop = new PropertiesVM();
            // The named XAML elements used after this line are only available once
            // InitializeComponent has loaded the markup.
            InitializeComponent();
            menuItems.ItemsSource = GetMenuList();

            menuItems.ItemTapped += MenuItems_ItemTapped;
            imgLogoBlanco.Source = GlobalVariables.LogoMenu;
            var versionTracking = CrossVersionTracking.Current;
            LbBuild.Text = $"TravelApp, Build {versionTracking.CurrentVersion}";

            // Each hex string is parsed to an integer code point and turned into a one-character
            // string, which becomes the icon text of that entry.
            faContacto.Text = char.ConvertFromUtf32(int.Parse("f2bb", System.Globalization.NumberStyles.HexNumber));
            faLogin.Text = char.ConvertFromUtf32(int.Parse("f090", System.Globalization.NumberStyles.HexNumber));
            faCerrar.Text = char.ConvertFromUtf32(int.Parse("f011", System.Globalization.NumberStyles.HexNumber));

            // Exactly one of the login/logout entries is hidden here, depending on the stored
            // login flag.
            if (prop.CheckProperty("IsLogin", true))
            {
                LbUsuario.Text = (string)prop.GetProperty("Email");
                menuLogin.IsVisible = false;
            }
            else
            {
                menuCerrarSesion.IsVisible = false;
            }
            Detail = new NavigationPage(new Paquetes()) { BarBackgroundColor = (Color)Application.Current.Resources["MainColor"], BarTextColor = (Color)Application.Current.Resources["BotonTextColor"] };
        }

        void tapLogin(object sender, EventArgs e)
        {
            Detail = new NavigationPage(new Login()) { BarBackgroundColor = (Color)Application.Current.Resources["MainColor"], BarTextColor = (Color)Application.Current.Resources["BotonTextColor"] };
            // Closing the master pane makes the newly set detail page visible.
            IsPresented = false;
        }

        void CerrarCuenta(object sender, EventArgs e)
        {
            var app = (App)Application.Current;
            // Only App is notified here; this page does not update its own menu.
            app.Logout();
        }
        void TapPrincipal(object sender, EventArgs e)
        {
            Detail = new NavigationPage(new Paquetes()) { BarBackgroundColor = (Color)Application.Current.Resources["MainColor"], BarTextColor = (Color)Application.Current.Resources["BotonTextColor"] };
            IsPresented = false;
        }

        void TapContacto(object sender, EventArgs e)
        {
            Detail = new NavigationPage(new Contacto()) { BarBackgroundColor = (Color)Application.Current.Resources["MainColor"], BarTextColor = (Color)Application.Current.Resources["BotonTextColor"] };
            IsPresented = false;
        }
        void MenuItems_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = (MasterMenuItem)e.Item;
            ((ListView)sender).SelectedItem = null;
            if (item.TargetType != null)
            {
                // This needs a public parameterless constructor on TargetType, and it creates a
                // fresh page on every tap.
                var page = (Page)Activator.CreateInstance(item.TargetType);
                Detail = new NavigationPage(page) { BarBackgroundColor = (Color)Application.Current.Resources["MainColor"], BarTextColor = (Color)Application.Current.Resources["BotonTextColor"] };
                IsPresented = false;
            }
        }

        List<MasterMenuItem> GetMenuList()
        {
            var menuItems = new List<MasterMenuItem>
            {
                new MasterMenuItem
                {
                    Titulo = GlobalVariables.NombrePaquetes,
                    Unicode = "F072",
                    TargetType = typeof(Paquetes)

                },
                 new MasterMenuItem
                {
                    Titulo = "Categorías",
                    Unicode = "f02c",
                    TargetType = typeof(Categorias)

                },
            };
            // The list always has two entries, and four when logged in.
            if (prop.CheckProperty("IsLogin", true))
            {
                menuItems.Add(new MasterMenuItem { Titulo = "Mis Reservas", Unicode = "F073", TargetType = typeof(MisReservas) });
                menuItems.Add(new MasterMenuItem { Titulo = "Perfil", Unicode = "F007", TargetType = typeof(Perfil) });
            }
            return menuItems;
        }
        public void Logeado()
        {
            // GetMenuList adds the account entries only if "IsLogin" is already stored, so the
            // flag must be set before this is called.
            menuItems.ItemsSource = GetMenuList();
            menuCerrarSesion.IsVisible = true;
            menuLogin.IsVisible = false;
        }
    }
}
