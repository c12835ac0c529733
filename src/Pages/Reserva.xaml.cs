/*
 * Loads a travel package by id, shows its free dates, remaining seats and price, and submits a
 * booking for it. The constructor starts the asynchronous load. OnAppearing sets `registrado` from
 * the stored login flag and, for guests, binds the name, surname, DNI and email entries to
 * `cliente`. The confirm handler relies on that state: it registers a guest first, creates a
 * Stripe card token when the package takes online payment, and then sends the booking. The stored
 * "IdCliente" property carries the client id from login or registration into the booking.
 */
using Newtonsoft.Json;
using Stripe;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using TravelApp.Model;
using Xamarin.Forms;

namespace TravelApp.Pages
{
    public partial class Reserva : ContentPage
    {
        /// <summary>
        /// Stays null until Preparar finishes; the stepper handler and the confirm handler both
        /// read it.
        /// </summary>
        Paquete oPaquete;
        DataController Datos = new DataController();
        PropertiesVM prop = new PropertiesVM();
        /// <summary>
        /// Decides whether the confirm handler registers `cliente` first and whether it goes on to
        /// book. OnAppearing sets it, and a successful registration sets it to true.
        /// </summary>
        bool registrado;
        /// <summary>
        /// Filled by the entry bindings set in OnAppearing, since Entry.Text binds two-way by
        /// default.
        /// </summary>
        Cliente cliente = new Cliente();

        public Reserva(int idpaquete)
        {
            InitializeComponent();
            // Preparar is async void, so the constructor returns before the package arrives, and
            // the loading indicator stays up until then.
            Preparar(idpaquete);
            btnConfirmar.Clicked += btnConfirm_Clicked;
        }

        private async void Preparar(int idpaquete)
        {
            try
            {
                oPaquete = await Datos.API.Paquete.GetPaquete(idpaquete);
                labTituloReserva.Text = "Reserva de " + oPaquete.Titulo;
                // The invariant "dd/MM/yyyy" strings are parsed back with the same format when the
                // booking is built, so the two formats must stay equal.
                List<string> ListaFechas = oPaquete.FechasDisponibles.Select(x => x.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)).ToList();
                pickFechas.ItemsSource = ListaFechas;
                // With 0 seats the selector and the confirm button are hidden. With 1 seat only
                // the stepper is hidden. Otherwise the stepper is capped at the seats left.
                if (oPaquete.NumPlazas == 0)
                {
                    labNumPlazas.Text = "¡Lo sentimos, no quedan plazas libres!";
                    stackPlazas.IsVisible = false;
                    btnConfirmar.IsVisible = false;
                }
                else if (oPaquete.NumPlazas == 1)
                {
                    labNumPlazas.Text = "¡Solo queda 1 plaza libre!";
                    stackPlazas.IsVisible = false;
                }
                else
                {
                    labNumPlazas.Text = "¡Quedan " + oPaquete.NumPlazas + " plazas libres!";
                    stepperNumPlazas.Maximum = oPaquete.NumPlazas;
                }
                // This is only the starting text; OnNumPlazasChange replaces it with the computed
                // total.
                labPrecio.Text = oPaquete.PrecioDescuentoString;

                // Without online payment the card fields are hidden, and the validation in
                // btnConfirm_Clicked does not require them.
                if (!oPaquete.PagoOnline)
                {
                    stackDatosPagoOnline.IsVisible = false;
                }

                aiLoadingMain.IsVisible = false;
                Contenido.IsVisible = true;
            }
            catch (Exception)
            {
                // The content stays hidden on failure, so the page shows only the alert.
                aiLoadingMain.IsVisible = false;
                await DisplayAlert("¡Vaya!", "Ha habido algún error en la conexión", "Vale");
            }
        }

        private void OnNumPlazasChange(object sender, ValueChangedEventArgs e)
        {
            // The total is the discounted unit price times the stepper value, and "0.##" drops
            // trailing zeros, e.g. 49.50 × 3 = 148.5 gives "148.5€".
            labPrecio.Text = String.Format("{0:0.##}", (oPaquete.PrecioDescuento * (decimal)stepperNumPlazas.Value)) + "€";
        }

        private async void TapVerPerfil(object sender, EventArgs e)
        {
            // The page is disabled while navigating to block repeated taps.
            this.IsEnabled = false;
            await Navigation.PushAsync(new Perfil());
            this.IsEnabled = true;
        }

        private async void TapLogin(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            await Navigation.PushAsync(new Login(true));
            this.IsEnabled = true;
        }

        async void btnConfirm_Clicked(object sender, EventArgs e)
        {
            // The page is locked and the spinner shown until the tail of the method, which runs
            // after both the try and the catch.
            this.IsEnabled = false;
            btnConfirmar.IsVisible = false;
            aiLoading.IsVisible = true;
            string msgError = "";
            try
            {
                // A date is always required. Card fields are required only for online payment, and
                // client data only when nobody is registered.
                if ((oPaquete.PagoOnline && (string.IsNullOrEmpty(entryNumTarjeta.Text)
                    || string.IsNullOrEmpty(entryFechaCaducidad.Text)
                    || string.IsNullOrEmpty(entryCVV.Text)))
                    || pickFechas.SelectedItem == null
                    || (!cliente.CheckData() && !registrado))
                {
                    msgError += "Debe rellenar todos los campos.\n";
                    await DisplayAlert("Error", msgError, "Vale");
                }
                else if (entryEmail.Text != entryEmailConfirm.Text)
                {
                    await DisplayAlert("¡Vaya!", "Los emails indicados no coinciden. Revíselo por favor", "Vale");
                }
                else
                {
                    //REGISTRO USUARIO
                    if (!registrado)
                    {
                        // An IdCliente of 0 counts as failure and leaves `registrado` false, which
                        // leads to the "email already registered" dialog below.
                        var oCliente = await Datos.API.Cliente.RegistrarCliente(cliente);
                        if (oCliente.IdCliente != 0)
                        {
                            registrado = true;
                            // Read back and cast to int when the booking is built.
                            prop.SetProperty("IdCliente", oCliente.IdCliente);
                        }
                    }
                    //RESERVA
                    if (registrado)
                    {
                        StripeToken tokenStripe = null;
                        //GENERACIÓN TOKEN STRIPE
                        if (oPaquete.PagoOnline)
                        {
                            var oAppConfigApi = await Datos.API.Appconfiguracion.GetStripeKey();
                            string StripeKey = oAppConfigApi.StripePublicKey;
                            // Sets the process-wide Stripe key to the public key fetched from the
                            // API, before any token is created.
                            StripeConfiguration.SetApiKey(StripeKey);
                            StripeTokenCreateOptions options = new StripeTokenCreateOptions
                            {
                                Card = new StripeCreditCardOptions
                                {
                                    Number = Regex.Replace(entryNumTarjeta.Text, @"\s+", ""),
                                    ExpirationYear = int.Parse(entryFechaCaducidad.Text.Substring(3, 2)), //"AA"
                                    ExpirationMonth = int.Parse(entryFechaCaducidad.Text.Substring(0, 2)), //"MM"
                                    Cvc = entryCVV.Text
                                }
                            };

                            var service = new StripeTokenService();
                            // Synchronous call. A StripeException from here gets the card-data
                            // message in the catch.
                            tokenStripe = service.Create(options);
                        }

                        // The price uses the same formula as the on-screen total. TokenStripe is
                        // empty when no card payment applies.
                        ReservaPaquete oReservaPaquete = new ReservaPaquete()
                        {
                            PaqueteId = oPaquete.IdPaquete,
                            ClienteId = (int)prop.GetProperty("IdCliente"),
                            FechaReserva = DateTime.ParseExact(pickFechas.SelectedItem.ToString(), "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture),
                            NumeroPlazasReservadas = (int)stepperNumPlazas.Value,
                            PrecioFinalPaquete = oPaquete.PrecioDescuento * (decimal)stepperNumPlazas.Value,
                            TokenStripe = (tokenStripe != null ? tokenStripe.Id : "")
                        };
                        var result = await Datos.API.Paquete.ReservarPaquete(oReservaPaquete);
                        // On success the page is popped off the navigation stack; otherwise the
                        // user stays on it to retry.
                        if (result)
                        {
                            await DisplayAlert("¡Perfecto!", "Hemos realizado la solicitud de RESERVA. En un plazo máximo de 48 horas le confirmaremos la reserva", "Vale");
                            await Navigation.PopAsync();
                        }
                        else
                        {
                            await DisplayAlert("¡Vaya!", "Ha ocurrido algún error... intentelo de nuevo más tarde", "Vale");
                        }
                    }
                    else
                    {
                        // DisplayAlert returns true for "Recuperar contraseña" and false for
                        // "Iniciar sesión".
                        var mensaje = await DisplayAlert("¡Vaya!", "El correo que has introducido ya ha sido registrado...", "Recuperar contraseña", "Iniciar sesión");
                        if (mensaje == false)
                        {
                            await Navigation.PushAsync(new Login(true));
                        }
                        else
                        {
                            await Datos.API.Cliente.RecuperarPass(entryEmail.Text);
                            await DisplayAlert("Perfecto", "Le hemos enviado al email la nueva contraseña", "Vale");
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // This is an exact type comparison, so only StripeException itself gets the card
                // message.
                if (ex.GetType() == typeof(StripeException))
                    await DisplayAlert("Error", "Los datos de la tarjeta de crédito/débito no son correctos.", "Vale");
                else
                    await DisplayAlert("¡Vaya!", "Ha habido algún error procesando la reserva", "Vale");

                this.IsEnabled = true;
            }
            // Restores the controls whatever path the try or the catch took.
            btnConfirmar.IsVisible = true;
            aiLoading.IsVisible = false;
            this.IsEnabled = true;
        }

        protected override void OnAppearing()
        {
            // Runs on every appearance, including the return from Login, so `registrado` and the
            // visible sections follow the current login state.
            if (prop.CheckProperty("IsLogin", true))
            {
                registrado = true;
                stackRegistrarse.IsVisible = false;
                stackVerPerfil.IsVisible = true;
            }
            else
            {
                registrado = false;
                stackRegistrarse.IsVisible = true;
                stackVerPerfil.IsVisible = false;
                // The bindings are set only for guests, so `cliente` receives the typed data that
                // CheckData and RegistrarCliente use.
                entryNombre.BindingContext = cliente;
                entryNombre.SetBinding(Entry.TextProperty, "Nombre");
                entryApellidos.BindingContext = cliente;
                entryApellidos.SetBinding(Entry.TextProperty, "Apellidos");
                entryDNI.BindingContext = cliente;
                entryDNI.SetBinding(Entry.TextProperty, "DNI");
                entryEmail.BindingContext = cliente;
                entryEmail.SetBinding(Entry.TextProperty, "Email");
            }
            base.OnAppearing();
        }
    }
}
