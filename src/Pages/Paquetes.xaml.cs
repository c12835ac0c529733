using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using TravelApp.Model;

namespace TravelApp.Pages
{
    public partial class Paquetes : ContentPage
    {
        /// <summary>
        /// idtipo is 0 for all packages, 1 for search results and 2 for one category. It selects
        /// the query in GetPaquetes.
        /// </summary>
        public int idtipo;
        public object control = 0;
        public bool cargamas;
        public int PaquetesPorCarga;
        public int PaquetesMostrandose;
        public DataController Datos = new DataController();
        PropertiesVM prop = new PropertiesVM();
        public ObservableCollection<Paquete> itemsPaquetes = new ObservableCollection<Paquete>();

        //Muestra todos los paquetes
        public Paquetes()
        {
            this.idtipo = 0;
            this.control = null;
            Preparar(GlobalVariables.NombrePaquetes);
        }

        //Muestra los hijos de la categoria [iddirectorio]
        public Paquetes(int iddirectorio, string nombre)
        {
            if (iddirectorio != 0)
            {
                this.idtipo = 2;
                this.control = iddirectorio;
                Preparar(nombre);
            }
            else Preparar(GlobalVariables.NombrePaquetes);
        }

        public void Preparar(string titulo)
        {
            InitializeComponent();
            Title = titulo;

            //-------- Buscador

            ToolbarItem Lupa = new ToolbarItem { Icon = "lupa22x22.png", Command = new Command(MostrarBusqueda) };
            ToolbarItems.Add(Lupa);

            BuscadorPaquetes.SearchButtonPressed += BuscadorPaquetes_SearchButtonPressed;
            BuscadorPaquetes.Unfocused += BuscadorPaquetes_Unfocused;
            BuscadorPaquetes.Focused += BuscadorPaquetes_Focused;
            BuscadorPaquetes.Text = "";

            //-------- Fin Buscador

            PaquetesPorCarga = Datos.PaquetesMostrar;
            PaquetesMostrandose = PaquetesPorCarga;

            LvPaquetes.ItemsSource = itemsPaquetes;

            //CargaMas servirá para que no se lance GetPaquetes constantemente cuando vuelves a cargar una página

            cargamas = false;
            GetPaquetes(false);

            LvPaquetes.ItemTapped += LvPaquetes_ItemTapped;
            LvPaquetes.Refreshing += LvPaquetes_Refreshing;
            LvPaquetes.ItemAppearing += LvPaquetes_ItemAppearing;
        }

        //-------------------------------------------------------- EVENTOS -------------------------------------------

        public async void GetPaquetes(bool autoload = false, object item = null)
        {
            try
            {
                List<Paquete> paquetes = null;

                // Items to skip before this batch. PaquetesMostrandose is the running total once
                // this batch is in, so with PaquetesPorCarga 10 and PaquetesMostrandose 30 the
                // skip is 20. The first load and every reset give a skip of 0.
                int skip = PaquetesMostrandose - PaquetesPorCarga;

                // idtipo picks the source and control holds its argument. 0 means all packages
                // with control unused, 1 means a search with control holding the string, and 2
                // means a category with control holding the int id. The casts below depend on
                // those pairs staying matched.
                switch (idtipo)
                {
                    //Selecciona todos los paquetes
                    case 0:
                        paquetes = await Datos.API.Paquete.GetPaquetes(PaquetesMostrandose, skip);
                        break;
                    //Búsqueda
                    case 1:
                        paquetes = await Datos.API.Paquete.GetPaquetesPorBusqueda((string)control, PaquetesMostrandose, skip);
                        break;
                    //Por Directorios/Categorias
                    case 2:
                        paquetes = await Datos.API.Paquete.GetPaquetesPorDirectorio((int)control, PaquetesMostrandose, skip);
                        break;
                }

                if (paquetes.Count == 0)
                {
                    // The empty message is shown only when the first batch comes back empty. An
                    // empty later batch just means the end of the list, so the visible rows stay
                    // as they are.
                    FrameVacio.IsVisible |= skip == 0;
                }
                else
                {
                    if (FrameVacio.IsVisible) FrameVacio.IsVisible = false; //Esto lo pongo por si le ha dado a refrecar y le sale lo de "no se encontrados tours"

                    foreach (var item2 in paquetes)
                    {
                        //--------- Custom ImageHeight
                        item2.ImagenHeight = 200 * Application.Current.MainPage.Width / 320;
                        itemsPaquetes.Add(item2);
                    }
                }

                aiLoading.IsVisible = false;
                LvPaquetes.IsVisible = true;

            }
            catch(Exception)
            {
                aiLoading.IsVisible = false;
                LvPaquetes.IsVisible = true;
                // This undoes the increment made in LvPaquetes_ItemAppearing so that the next
                // scroll asks for the same batch again.
                if (autoload == true) PaquetesMostrandose -= PaquetesPorCarga;
                await DisplayAlert("¡Vaya!", "Ha habido algún error en la conexión", "Vale");
            }
            // Paging is switched back on after both success and failure. Without this line a
            // single error would stop infinite scroll for good.
            cargamas = true;
            btnMoreLoading.IsVisible = false;
        }

        private void LvPaquetes_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            //Si el item en el que estás parado es el último
            if (e.Item == itemsPaquetes[itemsPaquetes.Count - 1] && cargamas == true)
            {
                btnMoreLoading.IsVisible = true;
                //Incremento para que coja los que le faltan
                PaquetesMostrandose += PaquetesPorCarga;

                //Para que cuando cargen los paquetes no me lance mil veces el getPaquetes
                cargamas = false;
                GetPaquetes(true, e.Item);
            }
        }

        private async void LvPaquetes_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Disabling the page ignores repeated taps while the details page is being pushed, so
            // the same page is not opened twice.
            IsEnabled = false;
            //Evitar que se muestre de color parado cuando vuelvas a esta página
            ((ListView)sender).SelectedItem = null;

            int IdPaquete = ((Paquete)e.Item).IdPaquete;
            await Navigation.PushAsync(new PaqueteDetalles(IdPaquete));

            IsEnabled = true;
        }

        private void LvPaquetes_Refreshing(object sender, EventArgs e)
        {
            //Cargando...
            aiLoading.IsVisible = true;
            LvPaquetes.IsVisible = false;

            // Resetting the counters makes the next load a first page again, with skip 0.
            PaquetesPorCarga = Datos.PaquetesMostrar;
            PaquetesMostrandose = PaquetesPorCarga;

            itemsPaquetes.Clear();

            cargamas = false;
            GetPaquetes(false);

            // This runs without waiting for GetPaquetes. The pull indicator goes away at once,
            // while aiLoading stays up until the data arrives.
            LvPaquetes.EndRefresh();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void BuscadorPaquetes_Focused(object sender, FocusEventArgs e)
        {
            if (!BuscadorPaquetes.IsVisible) BuscadorPaquetes.IsVisible = true;
        }

        private void BuscadorPaquetes_Unfocused(object sender, FocusEventArgs e)
        {
            BuscadorPaquetes.IsVisible = false;
        }

        //Al pulsar en la lupita
        private void MostrarBusqueda()
        {
            //Si hay texto en la búsqueda
            if (!string.IsNullOrEmpty(BuscadorPaquetes.Text))
            {
                // If the bar still holds text, the magnifier runs the search at once rather than
                // reopening the bar.
                BuscadorPaquetes_SearchButtonPressed(new object(), new EventArgs());
            }
            //Si no cargamos el searchbar
            else
            {
                BuscadorPaquetes.Text = "";
                BuscadorPaquetes.IsVisible = true;
                BuscadorPaquetes.Focus();
            }
        }

        //Cuando el SearchBar detecta una búsqueda
        private void BuscadorPaquetes_SearchButtonPressed(object sender, EventArgs e)
        {
            BuscadorPaquetes.IsVisible = false;

            //Cargando...
            aiLoading.IsVisible = true;
            LvPaquetes.IsVisible = false;

            PaquetesPorCarga = Datos.PaquetesMostrar;
            PaquetesMostrandose = PaquetesPorCarga;

            itemsPaquetes.Clear();
            string buscado = BuscadorPaquetes.Text;
            // The text is cleared after it is read. Otherwise the next tap on the magnifier would
            // rerun this search instead of showing an empty bar.
            BuscadorPaquetes.Text = "";

            cargamas = false;

            // An empty search goes back to listing every package.
            if (buscado.Length > 0)
            {
                //Le pongo al title el resultado de la búsqueda
                this.idtipo = 1;
                this.control = buscado;
                Title = "Resultados de \"" + buscado + "\"";
                GetPaquetes();
            }
            else
            {
                this.idtipo = 0;
                this.control = null;
                Title = GlobalVariables.NombrePaquetes;
                GetPaquetes();
            }
        }

        //Botón de atrás físico
        protected override bool OnBackButtonPressed()
        {
            // From search results, back opens a fresh full list and removes this page, so search
            // pages do not build up on the stack. Returning true stops the default back action.
            if (this.idtipo == 1)
            {
                //Le creas la página y despúes le borras la página de resultados de la búsqueda actual para que no se acumulen
                Navigation.PushAsync(new Paquetes());
                Navigation.RemovePage(this);
            }

            else return base.OnBackButtonPressed();
            return true;
        }

    }
}
