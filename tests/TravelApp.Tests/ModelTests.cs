/*
 * Checks the computed display and validation properties of the model types: text truncation, euro
 * price strings, image fallbacks, the client's error message and the email entry's colour. Each
 * test builds objects directly and asserts on the values they derive, so the expected strings
 * double as the rules' specification.
 */
using System.Collections.Generic;
using System.Globalization;
using TravelApp.Behaviors;
using TravelApp.Model;
using Xamarin.Forms;
using Xunit;

namespace TravelApp.Tests
{
    /// <summary>The display rules the pages bind to.</summary>
    public class ModelTests
    {
        /// <summary>
        /// xUnit creates a new instance per test, so this configuration and culture are set again
        /// before every test.
        /// </summary>
        public ModelTests()
        {
            GlobalVariables.AsignarConfiguracion(4);
            // The invariant culture keeps the decimal separator a dot, which the expected price
            // strings such as "120.5€" depend on.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void Paquete_CutsLongTextAndFormatsPrices()
        {
            var paquete = new Paquete
            {
                Titulo = new string('t', 60),
                DescripcionBreve = new string('d', 250),
                Precio = 120.50m,
                PrecioDescuento = 99.99m
            };
            // A 60-character title is cut to its first 50 characters plus "...", and the
            // 250-character description is cut to 200 plus "...".
            Assert.Equal(new string('t', 50) + "...", paquete.TituloFixed);
            Assert.Equal(new string('d', 200) + "...", paquete.DescripcionBreveFixed);
            // 120.50m is expected as "120.5€", with the trailing zero dropped.
            Assert.Equal("120.5€", paquete.PrecioString);
            Assert.Equal("99.99€", paquete.PrecioDescuentoString);

            var corto = new Paquete { Titulo = "Corto", Precio = 30, PrecioDescuento = 30 };
            Assert.Equal("Corto", corto.TituloFixed);
            // An unset description is expected as an empty string rather than null.
            Assert.Equal("", corto.DescripcionBreveFixed);
            // With Precio equal to PrecioDescuento, the plain price string is expected to be
            // empty.
            Assert.Equal("", corto.PrecioString);
        }

        [Fact]
        public void Images_FallBackToThePlaceholder()
        {
            Assert.Equal("imgnodisponible.png", new Paquete().Imagen);
            Assert.Equal("imgnodisponible.png", new Paquete { ImagenesUrl = new List<string>() }.Imagen);
            // A list whose first entry is empty still falls back to the placeholder.
            Assert.Equal("imgnodisponible.png", new Paquete { ImagenesUrl = new List<string> { "" } }.Imagen);
            // Only the first relative path is used, prefixed with the API host.
            Assert.Equal("http://client-four.example/a.jpg", new Paquete { ImagenesUrl = new List<string> { "/a.jpg", "/b.jpg" } }.Imagen);

            Assert.Equal("imgnodisponible.png", new ReservaPaquete().Imagen);
            Assert.Equal("imgnodisponible.png", new ReservaPaquete { ImagenUrl = "" }.Imagen);
            Assert.Equal("http://client-four.example/r.jpg", new ReservaPaquete { ImagenUrl = "/r.jpg" }.Imagen);
        }

        [Fact]
        public void Cliente_GetDataErrorNamesEachFieldCheckDataRejects()
        {
            var completo = new Cliente { Nombre = "Ana", Apellidos = "García", DNI = "1Z", Email = "ana@example.com" };
            Assert.True(completo.CheckData());
            // A complete client still gets the header, followed by no error lines.
            Assert.Equal("Los siguientes datos son incorrectos:\n\n", completo.GetDataError());

            var casos = new[]
            {
                (new Cliente { Apellidos = "García", DNI = "1Z", Email = "ana@example.com" }, "- El nombre es un campo obligatorio"),
                (new Cliente { Nombre = "Ana", Apellidos = "", DNI = "1Z", Email = "ana@example.com" }, "- Los apellidos son un campo obligatorio"),
                (new Cliente { Nombre = "Ana", Apellidos = "García", Email = "ana@example.com" }, "- El DNI es un campo obligatorio"),
                (new Cliente { Nombre = "Ana", Apellidos = "García", DNI = "1Z" }, "- El correo electrónico es un campo obligatorio"),
                (new Cliente { Nombre = "Ana", Apellidos = "García", DNI = "1Z", Email = "ana.garcia@example" }, "- El correo electrónico no está en el formato correcto"),
                (new Cliente { Nombre = "Ana", Apellidos = "García", DNI = "1Z", Email = "ana@example" }, "- El correo electrónico no está en el formato correcto"),
            };
            foreach (var (cliente, linea) in casos)
            {
                Assert.False(cliente.CheckData());
                // Each case yields the header, then exactly one error line ending in a newline.
                Assert.Equal("Los siguientes datos son incorrectos:\n\n" + linea + "\n", cliente.GetDataError());
            }
        }

        [Fact]
        public void EmailValidator_ShowsRedUntilTheTextIsAnEmail()
        {
            var entry = new Entry();
            entry.Behaviors.Add(new EmailValidatorBehavior());
            entry.Text = "ana@example";
            // An address with no dot after the @ keeps the text red; a valid one resets it to the
            // default colour.
            Assert.Equal(Color.Red, entry.TextColor);
            entry.Text = "ana@example.com";
            Assert.Equal(Color.Default, entry.TextColor);
        }
    }
}
