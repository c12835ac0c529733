/*
 * Shows and edits the signed-in client's profile, using the client id kept under the "IdCliente"
 * property for loading, saving and deleting. Preparar fetches the client and the country list,
 * then fills the province and town pickers in cascade from the stored ids. Only after that does it
 * wire the picker handlers, which reload the lower levels and clear stale ids in the shared
 * cliente field. The confirm button builds a new record from the inputs plus those ids and sends
 * it. Another button deletes the account and logs out, and the back button sends a root page to
 * Paquetes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TravelApp.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TravelApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Perfil : ContentPage
    {
        /// <summary>
        /// Loaded record shared by every handler: the picker handlers write its PaisId, ProvinciaId
        /// and LocalidadId, and btnConfirm copies those ids into the record it sends. It stays null
        /// until the first await in Preparar completes.
        /// </summary>
        private Cliente cliente;
        private DataController Datos = new DataController();
        private PropertiesVM prop = new PropertiesVM();

        public Perfil()
        {
            InitializeComponent();
            // Preparar is async void, so the constructor returns before any data arrives;
            // Contenido is only made visible once every load has succeeded.
            Preparar();
            btnConfirm.Clicked += btnConfirm_Clicked;
            btnEliminarCuenta.Clicked += btnEliminarCuenta_Clicked;
        }

        private async void Preparar()
        {
            try
            {
                // The cast to int requires the property to hold a boxed int; the same key and cast
                // are used again when saving and deleting.
                cliente = await Datos.API.Cliente.GetCliente((int)prop.GetProperty("IdCliente"));

                slPais.ItemsSource = await Datos.API.Direcciones.GetPaises();
                // The && keeps the section hidden if the XAML already hid it, and hides it when
                // the API returns no countries.
                StackPais.IsVisible = StackPais.IsVisible && slPais.ItemsSource.Count != 0;
                if (cliente.PaisId!= null) 
                {
                    // Single throws unless exactly one country matches; the exception lands in the
                    // catch, which shows the connection alert and leaves the content hidden.
                    slPais.SelectedItem = ((List<Pais>)slPais.ItemsSource).Single(x => x.PaisId == cliente.PaisId);
                    slProvincia.ItemsSource = await Datos.API.Direcciones.GetProvincias(cliente.PaisId.Value);
                }
                else
                {
                    StackProvincia.IsVisible=false;
                }
                if (cliente.ProvinciaId != null)
                {
                    slProvincia.SelectedItem = ((List<Provincia>)slProvincia.ItemsSource).Single(x => x.ProvinciaId == cliente.ProvinciaId);
                    slLocalidad.ItemsSource = await Datos.API.Direcciones.GetLocalidades(cliente.ProvinciaId.Value);
                }
                else
                {
                    StackLocalidad.IsVisible = false;
                }
                if (cliente.LocalidadId != null)
                {
                    slLocalidad.SelectedItem = ((List<Localidad>)slLocalidad.ItemsSource).Single(X => X.LocalidadId == cliente.LocalidadId);
                }

                // Handlers are attached only after the initial selections are made, so restoring
                // the saved country and province neither clears the loaded ids nor refetches the
                // lists.
                slPais.SelectedIndexChanged += SlPais_SelectedIndexChanged;
                slProvincia.SelectedIndexChanged += SlProvincia_SelectedIndexChanged;

                List<string> Opciones = new List<string> { "No Especificado", "Hombre", "Mujer" };
                slSexo.ItemsSource = Opciones;

                inNombre.Text = cliente.Nombre;
                inApellidos.Text = cliente.Apellidos;
                inDNI.Text = cliente.DNI;
                // Selection works by comparing the stored text with the three options, so
                // ItemsSource has to be set first.
                slSexo.SelectedItem = cliente.Sexo;
                inMovil.Text = cliente.TelefonoMovil;
                // Today stands for "no date": a null birth date shows as today, and btnConfirm
                // turns today back into null, so a client with no date round-trips unchanged.
                FechaNacimiento.Date = cliente.FechaNacimiento != null ? cliente.FechaNacimiento.Value : DateTime.Today;
                FechaNacimiento.MaximumDate = DateTime.Today;
                inDireccion.Text = cliente.Direccion;
                inCodigoPostal.Text = cliente.CodigoPostal;
                inEmail.Text = cliente.Email;

                // Reached only when every call above has succeeded.
                aiLoading.IsVisible = false;
                Contenido.IsVisible = true;
            }
            catch (Exception)
            {
                aiLoading.IsVisible = false;
                await DisplayAlert("Error", "Ha habido algún error en la conexión", "Vale");
            }
        }

        private async void SlPais_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Pais p = (Pais)slPais.SelectedItem;
                if (p != null)
                {
                    // The province section is hidden while loading and shown only when the new
                    // country has provinces; an empty list keeps it hidden and leaves the previous
                    // items in slProvincia. The old province and town are cleared, so a save never
                    // sends them with the new country.
                    StackProvincia.IsVisible = false;
                    cliente.PaisId = p.PaisId;
                    cliente.ProvinciaId = null;
                    cliente.LocalidadId = null;
                    StackLocalidad.IsVisible = false;
                    var resultado = await Datos.API.Direcciones.GetProvincias(p.PaisId);
                    if (resultado.Count != 0)
                    {
                        slProvincia.ItemsSource = resultado;
                        StackProvincia.IsVisible = true;
                    }
                }
                else
                {
                    cliente.PaisId=null;
                    cliente.ProvinciaId = null;
                    cliente.LocalidadId = null;
                    StackLocalidad.IsVisible = false;
                }
            }
            catch (Exception)
            {
                await DisplayAlert("¡Vaya!", "No se han podido cargar las provincias. Error en la conexión", "Vale");
            }
        }

        /// <summary>
        /// Unlike the country handler, this one does not clear LocalidadId; btnConfirm reads the
        /// town from the picker whenever a province is set.
        /// </summary>
        private async void SlProvincia_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Provincia p = (Provincia)slProvincia.SelectedItem;
                if (p != null)
                {
                    StackLocalidad.IsVisible = false;
                    cliente.ProvinciaId = p.ProvinciaId;
                    var resultado = await Datos.API.Direcciones.GetLocalidades(p.ProvinciaId);
                    if (resultado.Count != 0)
                    {
                        slLocalidad.ItemsSource = resultado;
                        StackLocalidad.IsVisible = true;
                    }
                }
                else
                {
                    cliente.ProvinciaId = null;
                    cliente.LocalidadId = null;
                    StackLocalidad.IsVisible = false;
                }
            }
            catch (Exception)
            {
                await DisplayAlert("¡Vaya!", "No se han podido cargar las Localidades. Error en la conexión", "Vale");
            }
        }

        private async void btnConfirm_Clicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            btnConfirm.IsVisible = false;
            btnLoading.IsVisible = true;
            try
            {
                // With a province chosen, the town comes from the picker, and no selection gives
                // null. Without a province, the stored LocalidadId is kept, and the picker
                // handlers have already set it to null.
                if (cliente.ProvinciaId != null)
                {
                    Localidad l = (Localidad)slLocalidad.SelectedItem;
                    cliente.LocalidadId = (l == null) ? null as int? : l.LocalidadId;
                }
                Cliente EditadoCliente = new Cliente
                {
                    IdCliente = (int)prop.GetProperty("IdCliente"),
                    Nombre = inNombre.Text,
                    Apellidos = inApellidos.Text,
                    DNI = inDNI.Text,
                    Sexo = slSexo.SelectedItem?.ToString(),
                    TelefonoMovil = inMovil.Text,
                    FechaNacimiento = (FechaNacimiento.Date !=DateTime.Today) ? FechaNacimiento.Date as DateTime? : null ,
                    PaisId = cliente.PaisId,
                    ProvinciaId = cliente.ProvinciaId,
                    LocalidadId = cliente.LocalidadId,
                    Direccion = inDireccion.Text,
                    CodigoPostal = inCodigoPostal.Text
                };
                bool resultado = await Datos.API.Cliente.EditarCliente(EditadoCliente);
                // A false result from the API is not treated as an exception, so it gets its own
                // message and the page is still re-enabled below.
                if (resultado) await DisplayAlert("¡Perfecto!", "Los cambios se han guardado correctamente", "Vale");
                else await DisplayAlert("¡Vaya!", "Ha ocurrido algún error... intentelo de nuevo más tarde", "Vale");
            }
            catch (Exception)
            {
                IsEnabled = true;
                await DisplayAlert("¡Vaya!", "Ha habido algún error en la conexión", "Vale");
            }
            // Runs after success, a false result or a caught exception, restoring the button and
            // the page.
            btnConfirm.IsVisible = true;
            btnLoading.IsVisible = false;
            IsEnabled = true;
        }

        private async void btnEliminarCuenta_Clicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            try
            {
                // The page stays disabled while the confirmation is open; answering "No" just
                // falls through to re-enabling it.
                bool answer = await DisplayAlert("¡Cuidado!", "¿Seguro que desea cancelar su cuenta?", "Sí", "No");
                if (answer)
                {
                    // Logout runs only after the delete call and the confirmation alert finish
                    // without throwing.
                    await Datos.API.Cliente.EliminarCuenta((int)prop.GetProperty("IdCliente"));
                    await DisplayAlert("Completado", "Su Cuenta ha sido cancelada", "Vale");
                    ((App)Application.Current).Logout();
                }
            }
            catch (Exception)
            {
                IsEnabled= true;
                await DisplayAlert("¡Vaya!", "Ha habido algún error en la conexión", "Vale");
            }
            IsEnabled = true;
        }

        /// <summary>
        /// When this page is the root of the stack there is nothing to pop, so it pushes Paquetes,
        /// removes itself and returns true to consume the press; otherwise the default back
        /// behaviour applies.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (Navigation.NavigationStack.Count > 1) return base.OnBackButtonPressed();
            Navigation.PushAsync(new Paquetes());
            Navigation.RemovePage(this);
            return true;
        }
    }
}
