using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Microsoft.AspNetCore.Builder;
using Movil;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TravelApp.Tests
{
    /// <summary>
    /// A fresh stubs/Api on a free loopback port, with the proxy pointed at it, and the real App
    /// running on the phone stand-in, driven by the phone's commands.
    /// </summary>
    public sealed class Sesion : IDisposable
    {
        readonly WebApplication api;
        readonly string propiedades = Path.Combine(Path.GetTempPath(), "travelapp-" + Guid.NewGuid().ToString("N") + ".xml");
        Telefono telefono;

        public string Inicio { get; private set; }

        public Sesion()
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            api = global::Api.Servidor.Crear(new[] { "--urls", "http://127.0.0.1:0" });
            api.StartAsync().Wait();
            HttpClient.DefaultProxy = new WebProxy(api.Urls.First());
            Arrancar();
        }

        void Arrancar()
        {
            telefono = new Telefono(propiedades);
            Inicio = telefono.Arrancar();
        }

        /// <summary>The phone closes the app and opens it again; the server keeps its data.</summary>
        public string Reiniciar()
        {
            telefono.Salir();
            Arrancar();
            return Inicio;
        }

        public string Run(params string[] comandos) => string.Concat(comandos.Select(telefono.Ejecutar));

        public string IniciarSesion(string clave = "Viaje2030") =>
            Run("tap Iniciar sesión", "type entryEmail ana.garcia@example.com", "type entryClave " + clave, "tap Acceder");

        /// <summary>The server stops, as when the phone loses its connection.</summary>
        public void ApagarServidor() => api.StopAsync().Wait();

        /// <summary>Asks the server directly, as the app's own calls do.</summary>
        public string Api(string llamada)
        {
            using var cliente = new HttpClient();
            return cliente.GetStringAsync(GlobalVariables.UrlAPI + "/backGridWebApi/" + llamada).Result;
        }

        public void Dispose()
        {
            telefono.Salir();
            api.StopAsync().Wait();
            File.Delete(propiedades);
        }
    }
}
