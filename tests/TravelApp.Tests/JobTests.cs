/*
 * Drives the whole app one job at a time. Each test opens a Sesion and feeds it text steps such as
 * "tap", "type", "row", "pick", "step", "scroll", "answer" and "show". The tests assert on the
 * screen text that comes back, then read stored data through s.Api calls to the server endpoints.
 * Tests that change static state (StripeTokenService.AcceptCards, the default thread culture,
 * Console.Out) put it back in finally blocks, so later tests again see declined cards and the
 * invariant culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Stripe;
using Xunit;

namespace TravelApp.Tests
{
    /// <summary>One test a job, through the real App on the phone stand-in.</summary>
    public class JobTests
    {
        /// <summary>
        /// Fills the booking form's own registration fields for a customer who is not signed in,
        /// with a fresh email and its matching confirmation.
        /// </summary>
        const string Anonimo = "type entryEmail nuevo@example.com|type entryEmailConfirm nuevo@example.com|type entryNombre Pepe|type entryApellidos López|type entryDNI 1234X";
        /// <summary>
        /// Card fields: a Visa number, a four-digit expiry and a CVV. Once accepted, the card's
        /// token is what the booking stores as TokenStripe.
        /// </summary>
        const string Tarjeta = "type entryNumTarjeta 4111111111111111|type entryFechaCaducidad 1230|type entryCVV 123";

        /// <summary>
        /// Joins the groups with '|' and splits again, so the multi-step constants flatten into
        /// single steps. For example, Pasos("a", "b|c") gives a, b, c. A step that itself contains
        /// '|' would be split too.
        /// </summary>
        static string[] Pasos(params string[] grupos) => string.Join("|", grupos).Split('|');

        [Fact]
        public void Start_ShowsSplashThenDrawerPage_AndChecksSavedSignIn()
        {
            using var s = new Sesion();
            // The first screen holds the splash logo and ends on the packages page inside the
            // drawer.
            Assert.Contains("(imagen LogoMelroraTravelTour.png)", s.Inicio);
            Assert.EndsWith("== Actividades [Paquetes]", s.Inicio.TrimEnd());

            s.IniciarSesion();
            Assert.Contains("Cerrar Sesión", s.Reiniciar() + s.Run("menu"));

            // Recovering the password through the API changes the saved password. After a restart,
            // the stored sign-in no longer passes and the menu shows the signed-out choice again.
            s.Api("RecuperarPass?email=ana.garcia@example.com");
            s.Reiniciar();
            Assert.Contains("Iniciar sesión", s.Run("menu"));
        }

        [Fact]
        public void Drawer_AddsBookingsAndProfileWhenSignedIn()
        {
            using var s = new Sesion();
            var fuera = s.Run("menu");
            // Signed out, the drawer list has two rows (Categorías and Contacto), plus the sign-in
            // entry and the build line.
            Assert.Contains("menuItems: 2 filas", fuera);
            Assert.Contains("Categorías", fuera);
            Assert.Contains("Contacto", fuera);
            Assert.Contains("Iniciar sesión", fuera);
            Assert.Contains("TravelApp, Build ", fuera);

            s.IniciarSesion();
            var dentro = s.Run("menu");
            // Signing in adds bookings and profile as rows 3 and 4, each shown as an icon code and
            // a title.
            Assert.Contains("3. <f073> | Mis Reservas", dentro);
            Assert.Contains("4. <f007> | Perfil", dentro);
            Assert.Contains("Cerrar Sesión", dentro);
            Assert.DoesNotContain("Iniciar sesión", dentro);
        }

        [Fact]
        public void Packages_LoadInBatchesRefreshAndShowWhenEmpty()
        {
            using var s = new Sesion();
            Assert.Contains("LvPaquetes: 9 filas", s.Run("show"));
            var mas = s.Run("scroll LvPaquetes", "show");
            // The first batch is 9 rows. One scroll adds 4 more, giving 13, and the last row is
            // the 13th package.
            Assert.Contains("LvPaquetes: 13 filas", mas);
            Assert.Contains("13. Paseo en barco a Güigüí", mas);

            // An empty later batch is the end of the list: the rows stay, no empty message.
            var fin = s.Run("scroll LvPaquetes", "show");
            Assert.Contains("LvPaquetes: 13 filas", fin);
            Assert.DoesNotContain("No se han encontrado resultados", fin);

            // A refresh starts over at the first batch of 9. Category row 5 has no packages, so it
            // shows the empty-result message.
            Assert.Contains("LvPaquetes: 9 filas", s.Run("refresh LvPaquetes", "show"));
            Assert.Contains("No se han encontrado resultados", s.Run("tap Categorías", "row LvCategorias 5", "show"));

            // A failed refresh shows the list again, so it can be pulled once more.
            s.ApagarServidor();
            // With the server off, the refresh raises an alert that is answered with button 1, and
            // the list is left with 0 rows.
            Assert.Contains("LvPaquetes: 0 filas", s.Run("refresh LvPaquetes", "answer 1", "show"));
        }

        [Fact]
        public void Search_FromTheMagnifier_AndEmptySearchListsAllAgain()
        {
            using var s = new Sesion();
            // The magnifier opens the search bar. The results title quotes the typed text, and
            // only one package matches BARCO.
            var resultado = s.Run("tap lupa22x22", "type BuscadorPaquetes BARCO", "search BuscadorPaquetes", "show");
            Assert.Contains("== Resultados de \"BARCO\" [Paquetes]", resultado);
            Assert.Contains("LvPaquetes: 1 filas", resultado);

            // Searching with an empty bar goes back to the full first batch under the default
            // title.
            var todos = s.Run("tap lupa22x22", "search BuscadorPaquetes", "show");
            Assert.Contains("== Actividades [Paquetes]", todos);
            Assert.Contains("LvPaquetes: 9 filas", todos);
        }

        [Fact]
        public void Categories_ShowCounts_AndOpenTheirPackages()
        {
            using var s = new Sesion();
            var lista = s.Run("tap Categorías", "show");
            // Each category row shows its package count in brackets: Senderismo has 4 and Cultura
            // has 0.
            Assert.Contains("1. <f1bb> | Senderismo (4)", lista);
            Assert.Contains("5. <f19c> | Cultura (0)", lista);

            var barco = s.Run("row LvCategorias 2", "show");
            Assert.Contains("== Excursiones en barco [Paquetes]", barco);
            Assert.Contains("LvPaquetes: 4 filas", barco);
            Assert.Contains("Kayak en la costa de Mogán", barco);
        }

        [Fact]
        public void Details_ShowTitleImageHtmlAndPrices()
        {
            using var s = new Sesion();
            // Package 1 has a reduced price: the old 45€ is shown next to 39.5€, with a Reservar
            // button.
            var rebajado = s.Run("row LvPaquetes 1", "show");
            Assert.Contains("== Ruta por el Roque Nublo [PaqueteDetalles]", rebajado);
            Assert.Contains("(imagen http://client-four.example/Imagenes/Paquetes/1.jpg)", rebajado);
            Assert.Contains("(html) <h3>Ruta por el Roque Nublo</h3>", rebajado);
            Assert.Contains("Precio reducido, antes 45€", rebajado);
            Assert.Contains("39.5€", rebajado);
            Assert.Contains("[Reservar]", rebajado);

            // Package 2 has no reduction and offers Comprar in place of Reservar.
            var online = s.Run("back", "row LvPaquetes 2", "show");
            Assert.Contains("[Comprar]", online);
            Assert.DoesNotContain("Precio reducido", online);
        }

        [Fact]
        public void Booking_RegistersOnTheSpotAndPaysByCard()
        {
            using var s = new Sesion();
            // Cards are accepted only inside this try. The finally resets both switches even when
            // an assert fails, since other tests expect declines and the invariant culture.
            StripeTokenService.AcceptCards = true;
            // Under de-DE, the shown price must still read 180€ and the stored date must stay in
            // ISO form.
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE");
            try
            {
                var reserva = s.Run(Pasos("row LvPaquetes 2", "tap Comprar", "pick pickFechas 1", "step stepperNumPlazas 3", Anonimo, Tarjeta, "show", "tap Confirmar"));
                // Three places cost 180€, which is 60€ each, and the typed card number shows the
                // Visa image.
                Assert.Contains("180€", reserva);
                Assert.Contains("(imagen visa.jpg)", reserva);
                Assert.Contains("Hemos realizado la solicitud de RESERVA", reserva);
            }
            finally
            {
                StripeTokenService.AcceptCards = false;
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            }
            // Booking while signed out registers the customer, who becomes client 2, so the
            // booking is stored under that id. The date picked at index 1 is saved as 2030-04-09.
            var guardada = s.Api("GetReservaPaquetes?idcliente=2");
            Assert.Contains("\"FechaReserva\":\"2030-04-09T00:00:00\"", guardada);
            Assert.Contains("\"NumeroPlazasReservadas\":3", guardada);
            Assert.Contains("\"TokenStripe\":\"tok_", guardada);
            // Booking 3 places leaves 17 free places on package 2, which means it had 20 before.
            Assert.Contains("\"NumPlazas\":17", s.Api("GetPaquete?idpaquete=2"));
        }

        [Fact]
        public void Booking_RefusesFullPackagesMissingDataDeclinedCardsAndTakenEmail()
        {
            using var s = new Sesion();
            // A full package shows the no-places message and no Confirmar button.
            var llena = s.Run("row LvPaquetes 4", "tap Reservar", "show");
            Assert.Contains("¡Lo sentimos, no quedan plazas libres!", llena);
            Assert.DoesNotContain("[Confirmar]", llena);
            // With one place left, the stepper is hidden, so the booking is fixed at one place.
            var una = s.Run("back", "back", "row LvPaquetes 3", "tap Reservar", "show");
            Assert.Contains("¡Solo queda 1 plaza libre!", una);
            Assert.DoesNotContain("stepperNumPlazas", una);

            s.Run("back", "back", "row LvPaquetes 2", "tap Comprar");
            // Without card data, confirming is refused with the fill-all-fields alert.
            Assert.Contains("Debe rellenar todos los campos.", s.Run(Pasos("pick pickFechas 0", Anonimo, "tap Confirmar", "answer 1")));
            // With card data present but AcceptCards off, the decline ends in the card-data alert.
            // Neither attempt stores a booking, so client 2 has none.
            Assert.Contains("Los datos de la tarjeta de crédito/débito no son correctos.", s.Run(Pasos(Tarjeta, "tap Confirmar", "answer 1")));
            Assert.Equal("[]", s.Api("GetReservaPaquetes?idcliente=2"));

            var ocupado = s.Run(Pasos("back", "back", "row LvPaquetes 1", "tap Reservar", "pick pickFechas 0", Anonimo,
                "type entryEmail ana.garcia@example.com", "type entryEmailConfirm ana.garcia@example.com", "tap Confirmar"));
            // A taken email opens a two-choice dialog. Answer 1 sends a new password, so the old
            // one then fails CheckCliente.
            Assert.Contains("ya ha sido registrado... [1: Recuperar contraseña] [2: Iniciar sesión]", ocupado);
            Assert.Contains("Le hemos enviado al email la nueva contraseña", s.Run("answer 1"));
            Assert.Equal("false", s.Api("CheckCliente?email=ana.garcia@example.com&clave=Viaje2030"));
        }

        [Fact]
        public void SignIn_ChecksItsDataAndReturnsToTheBooking()
        {
            using var s = new Sesion();
            // Tapping Acceder with empty fields gives the missing-data alert, and a wrong password
            // gives the incorrect-data alert.
            Assert.Contains("Te ha faltado datos por introducir...", s.Run("tap Iniciar sesión", "tap Acceder", "answer 1"));
            Assert.Contains("Alguno de los datos introducidos son incorrectos", s.Run("type entryEmail ana.garcia@example.com", "type entryClave mal", "tap Acceder", "answer 1"));
            Assert.Contains("== Actividades [Paquetes]", s.Run("type entryClave Viaje2030", "tap Acceder"));
            s.Run("tap Cerrar Sesión");

            // The new client's password is only written to Console.Out. The writer is swapped in
            // around the call and restored in finally, so later output goes back to the real
            // console.
            var salida = Console.Out;
            var correo = new StringWriter();
            Console.SetOut(correo);
            // The '+' in the email is escaped, or the query string would read it as a space.
            try { s.Api("RegistrarCliente?nombre=Luis&email=" + Uri.EscapeDataString("luis+viajes@example.com")); }
            finally { Console.SetOut(salida); }
            // Takes the word after "contraseña es: ". If nothing matches, clave is empty and the
            // sign-in below fails.
            var clave = Regex.Match(correo.ToString(), "contraseña es: (\\w+)").Groups[1].Value;
            Assert.Contains("== Actividades [Paquetes]", s.Run("tap Iniciar sesión", "type entryEmail luis+viajes@example.com", "type entryClave " + clave, "tap Acceder"));
            s.Run("tap Cerrar Sesión");

            // Signing in from the booking page returns to that page rather than to the package
            // list. There, the form offers the profile link and the drawer gains Mis Reservas.
            var vuelta = s.Run("row LvPaquetes 1", "tap Reservar", "tap Iniciar sesión", "type entryEmail ana.garcia@example.com", "type entryClave Viaje2030", "tap Acceder");
            Assert.EndsWith("== Reserva [Reserva]", vuelta.TrimEnd());
            Assert.Contains("Ver Perfil", s.Run("show"));
            Assert.Contains("Mis Reservas", s.Run("menu"));
        }

        [Fact]
        public void Register_ChecksEmailsFieldsAndTakenEmail()
        {
            using var s = new Sesion();
            s.Run("tap Iniciar sesión", "tap ¡Regístrate!");
            // The email check runs before the field check, so mismatched emails are reported
            // first.
            Assert.Contains("Los emails indicados no coinciden", s.Run("type entryEmail luis@example.com", "type entryEmailConfirm otro@example.com", "tap Confirmar", "answer 1"));
            // Every empty required field gets its own line in one alert.
            var faltan = s.Run("type entryEmailConfirm luis@example.com", "type entryNombre Luis", "tap Confirmar", "answer 1");
            Assert.Contains("- Los apellidos son un campo obligatorio", faltan);
            Assert.Contains("- El DNI es un campo obligatorio", faltan);
            // A taken email is refused even when all other fields are filled.
            Assert.Contains("ya ha sido registrado", s.Run("type entryApellidos Díaz", "type entryDNI 9Z", "type entryEmail ana.garcia@example.com", "type entryEmailConfirm ana.garcia@example.com", "tap Confirmar", "answer 1"));

            var hecho = s.Run("type entryEmail luis@example.com", "type entryEmailConfirm luis@example.com", "tap Confirmar", "answer 1");
            Assert.Contains("Gracias por su solicitud de registro.", hecho);
            Assert.Contains("== [Login]", hecho);
            // The new registration becomes client 2.
            Assert.Contains("\"Nombre\":\"Luis\"", s.Api("GetClientePorId?idcliente=2"));
        }

        [Fact]
        public void RecoverPassword_EmptyUnknownAndKnown()
        {
            using var s = new Sesion();
            s.Run("tap Iniciar sesión", "tap ¿Olvidó la contraseña?");
            // The order of checks is empty email, then unknown email, then a sent password, after
            // which the page goes back to Login.
            Assert.Contains("Debe introducir su email", s.Run("tap Confirmar", "answer 1"));
            Assert.Contains("no está registrado", s.Run("type entryEmail nadie@example.com", "tap Confirmar", "answer 1"));
            var enviado = s.Run("type entryEmail ana.garcia@example.com", "tap Confirmar", "answer 1");
            Assert.Contains("Le hemos enviado al email la nueva contraseña", enviado);
            Assert.Contains("== [Login]", enviado);
            Assert.Equal("false", s.Api("CheckCliente?email=ana.garcia@example.com&clave=Viaje2030"));
        }

        [Fact]
        public void MyBookings_ListAndOpenTheirPackage()
        {
            using var s = new Sesion();
            // Seeds a booking for client 1 on package 5 with 2 places at 40€, so the list has
            // exactly one row to show and open.
            s.Api("ReservarPaquete?reservapaquete=" + Uri.EscapeDataString("{\"PaqueteId\":5,\"ClienteId\":1,\"FechaReserva\":\"2030-03-17T00:00:00\",\"NumeroPlazasReservadas\":2,\"PrecioFinalPaquete\":40}"));
            s.IniciarSesion();
            var lista = s.Run("tap Mis Reservas", "show");
            Assert.Contains("1. Dunas de Maspalomas al amanecer |", lista);
            // A seeded booking shows as Pendiente.
            Assert.Contains("2 plazas reservadas por 40€ | Pendiente", lista);
            Assert.Contains("== Dunas de Maspalomas al amanecer [PaqueteDetalles]", s.Run("row lvReservas 1", "show"));
        }

        [Fact]
        public void Profile_LoadsPicksAddressAndSaves()
        {
            using var s = new Sesion();
            s.IniciarSesion();
            var perfil = s.Run("tap Perfil", "show");
            Assert.Contains("inNombre = Ana", perfil);
            Assert.Contains("slSexo: Mujer", perfil);
            Assert.Contains("FechaNacimiento: 12/04/1988", perfil);
            Assert.Contains("slLocalidad: Las Palmas de Gran Canaria", perfil);

            // A province without towns hides the town picker.
            Assert.DoesNotContain("Localidad", s.Run("pick slProvincia 2", "show"));

            // Portugal is option 1. Picking it clears the province and offers only Lisboa.
            var portugal = s.Run("pick slPais 1", "show");
            Assert.Contains("slProvincia: (nada)   (opciones 0: Lisboa)", portugal);
            // Sexo option 0 is saved as "No Especificado". Lisboa's first town is saved as
            // LocalidadId 5, under PaisId 2.
            var guardado = s.Run("pick slProvincia 0", "pick slLocalidad 0", "type inNombre Ana María", "pick slSexo 0", "type inMovil +34600111222", "tap GUARDAR", "answer 1");
            Assert.Contains("Los cambios se han guardado correctamente", guardado);
            var cliente = s.Api("GetClientePorId?idcliente=1");
            Assert.Contains("\"Nombre\":\"Ana María\"", cliente);
            Assert.Contains("\"Sexo\":\"No Especificado\"", cliente);
            Assert.Contains("\"LocalidadId\":5", cliente);
            Assert.Contains("\"PaisId\":2", cliente);
            Assert.Contains("\"TelefonoMovil\":\"+34600111222\"", cliente);

            // A country without provinces drops the old province and town.
            s.Run("pick slPais 2", "tap GUARDAR", "answer 1");
            // Town, province and their objects all save as null, with only PaisId 3 kept.
            Assert.Contains("\"LocalidadId\":null,\"Provincia\":null,\"ProvinciaId\":null,\"Pais\":null,\"PaisId\":3", s.Api("GetClientePorId?idcliente=1"));

            // A client with no gender stored saves too.
            s.Api("EditarCliente?cliente=" + Uri.EscapeDataString("{\"IdCliente\":1,\"Nombre\":\"Ana\"}"));
            Assert.Contains("Los cambios se han guardado correctamente", s.Run("tap Perfil", "tap GUARDAR", "answer 1"));
        }

        [Fact]
        public void DeleteAccount_AsksThenSignsOut()
        {
            using var s = new Sesion();
            s.IniciarSesion();
            // Answer 2 cancels the deletion, so the account still signs in.
            s.Run("tap Perfil", "tap Eliminar Cuenta", "answer 2");
            Assert.Equal("true", s.Api("CheckCliente?email=ana.garcia@example.com&clave=Viaje2030"));

            // Answer 1 confirms the deletion and the second answer 1 closes the notice. The drawer
            // then shows the signed-out menu and the credentials fail.
            Assert.Contains("Su Cuenta ha sido cancelada", s.Run("tap Eliminar Cuenta", "answer 1", "answer 1"));
            Assert.Contains("Iniciar sesión", s.Run("menu"));
            Assert.Equal("false", s.Api("CheckCliente?email=ana.garcia@example.com&clave=Viaje2030"));
        }

        [Fact]
        public void Contact_ShowsDataAndOpensMailAndPhone()
        {
            using var s = new Sesion();
            var contacto = s.Run("tap Contacto", "show");
            Assert.Contains("Email: info@actividades.example", contacto);
            Assert.Contains("Teléfono: +34928000111", contacto);
            Assert.Contains("Dirección: Calle Triana 50, 35002 Las Palmas de Gran Canaria", contacto);
            // Tapping the email or phone label asks the phone to open a mailto: or tel: address
            // with the shown value.
            Assert.Contains("(el teléfono abre mailto:info@actividades.example)", s.Run("tap labEmail"));
            Assert.Contains("(el teléfono abre tel:+34928000111)", s.Run("tap labTelefono"));
        }

        [Fact]
        public void SignOut_ForgetsTheSignIn()
        {
            using var s = new Sesion();
            s.IniciarSesion();
            s.Run("tap Cerrar Sesión");
            // After signing out and restarting, the signed-out two-row drawer comes back, so no
            // sign-in survives the restart.
            s.Reiniciar();
            var menu = s.Run("menu");
            Assert.Contains("menuItems: 2 filas", menu);
            Assert.Contains("Iniciar sesión", menu);
        }
    }
}
