// Replacement for the agency's server (backGridWebApi), which cannot be had here: every call that
// src/Service makes, doing the work over seed.json and keeping changes in memory until it stops.
// It serves the absolute-form requests a proxy receives as they are, so the app keeps its address.
// On its console it prints only what the real server would e-mail.
using System.Security.Cryptography;
using System.Text.Json;

namespace Api
{
    public static class Servidor
    {
        static readonly JsonSerializerOptions Json = new() { PropertyNameCaseInsensitive = true, PropertyNamingPolicy = null };

        public static WebApplication Crear(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.ClearProviders();
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);

            var app = builder.Build();
            var datos = JsonSerializer.Deserialize<Datos>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")), Json);
            var api = app.MapGroup("/backGridWebApi");
            var cerrojo = new object();

            // Paging: the first take, less the first skip (take is the running total once this batch is in).
            IResult Pagina(IEnumerable<Paquete> lista, int take, int skip)
            {
                lock (cerrojo) return Results.Json(lista.Take(take).Skip(skip).ToList());
            }
            IResult UnoOVacio(object item) => item == null ? Results.Text("") : Results.Json(item);
            Cliente PorEmail(string email) => datos.Clientes.FirstOrDefault(c => string.Equals(c.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

            api.MapGet("/GetPaquetes", (int take, int skip) => Pagina(datos.Paquetes, take, skip));
            api.MapGet("/GetPaquetesPorBusqueda", (string busqueda, int take, int skip) =>
                Pagina(datos.Paquetes.Where(p => Contiene(p.Titulo, busqueda) || Contiene(p.Descripcion, busqueda)), take, skip));
            api.MapGet("/GetPaquetesPorDirectorio", (int directorioid, int take, int skip) =>
                Pagina(datos.Paquetes.Where(p => p.Directorios.Contains(directorioid)), take, skip));
            api.MapGet("/GetPaquete", (int idpaquete) =>
            {
                lock (cerrojo) return UnoOVacio(datos.Paquetes.FirstOrDefault(p => p.IdPaquete == idpaquete));
            });
            api.MapGet("/GetDirectorios", () =>
            {
                lock (cerrojo)
                {
                    foreach (var d in datos.Directorios)
                        d.Cantidad = datos.Paquetes.Count(p => p.Directorios.Contains(d.IdDirectorio));
                    return Results.Json(datos.Directorios);
                }
            });

            api.MapGet("/GetCliente", (string email, string clave) =>
            {
                lock (cerrojo)
                {
                    var c = PorEmail(email);
                    return Results.Json(c != null && c.Clave == clave ? c : new Cliente());
                }
            });
            api.MapGet("/GetClientePorId", (int idcliente) =>
            {
                lock (cerrojo) return UnoOVacio(datos.Clientes.FirstOrDefault(c => c.IdCliente == idcliente));
            });
            api.MapGet("/CheckCliente", (string email, string clave) =>
            {
                lock (cerrojo) return Results.Json(PorEmail(email)?.Clave == clave && clave != null);
            });
            api.MapGet("/RegistrarCliente", (string nombre, string email) =>
            {
                lock (cerrojo) return Results.Json(Registrar(datos, new Cliente { Nombre = nombre, Email = email }) != null);
            });
            api.MapPost("/PostRegistrarCliente", (Cliente nuevo) =>
            {
                lock (cerrojo) return Results.Json(Registrar(datos, nuevo) ?? new Cliente());
            });
            api.MapGet("/RecuperarPass", (string email) =>
            {
                lock (cerrojo)
                {
                    var c = PorEmail(email);
                    if (c == null) return Results.Json(false);
                    c.Clave = NuevaClave();
                    Enviar(c.Email, "Recuperación de contraseña", "Su nueva contraseña es: " + c.Clave);
                    return Results.Json(true);
                }
            });
            api.MapGet("/EditarCliente", (string cliente) =>
            {
                var editado = JsonSerializer.Deserialize<Cliente>(cliente, Json);
                lock (cerrojo)
                {
                    var c = datos.Clientes.FirstOrDefault(x => x.IdCliente == editado.IdCliente);
                    if (c == null) return Results.Json(false);
                    editado.IdCliente = c.IdCliente;
                    editado.Email = c.Email;
                    editado.Clave = c.Clave;
                    datos.Clientes[datos.Clientes.IndexOf(c)] = editado;
                    return Results.Json(true);
                }
            });
            api.MapGet("/EliminarCuenta", (int idcliente) =>
            {
                lock (cerrojo)
                {
                    datos.Reservas.RemoveAll(r => r.ClienteId == idcliente);
                    return Results.Json(datos.Clientes.RemoveAll(c => c.IdCliente == idcliente) > 0);
                }
            });

            api.MapGet("/ReservarPaquete", (string reservapaquete) =>
            {
                var reserva = JsonSerializer.Deserialize<ReservaPaquete>(reservapaquete, Json);
                lock (cerrojo)
                {
                    var p = datos.Paquetes.FirstOrDefault(x => x.IdPaquete == reserva.PaqueteId);
                    if (p == null || !p.FechasDisponibles.Any(f => f.Date == reserva.FechaReserva.Date)
                        || reserva.NumeroPlazasReservadas < 1 || reserva.NumeroPlazasReservadas > p.NumPlazas)
                        return Results.Json(false);
                    p.NumPlazas -= reserva.NumeroPlazasReservadas;
                    reserva.Estado = "Pendiente";
                    reserva.TituloPaquete = p.Titulo;
                    reserva.ImagenUrl = p.ImagenesUrl.FirstOrDefault() ?? "";
                    datos.Reservas.Add(reserva);
                    return Results.Json(true);
                }
            });
            api.MapGet("/GetReservaPaquetes", (int idcliente) =>
            {
                lock (cerrojo) return Results.Json(datos.Reservas.Where(r => r.ClienteId == idcliente).ToList());
            });

            api.MapGet("/GetAppConfiguracion", () => Results.Json(datos.AppConfiguracion));
            api.MapGet("/GetStripeKey", () => Results.Json(datos.StripeKey));
            api.MapGet("/GetDatosContacto", () => Results.Json(datos.DatosContacto));
            api.MapGet("/GetPaises", () => Results.Json(datos.Paises));
            api.MapGet("/GetProvincias", (int idPais) => Results.Json(datos.Provincias.Where(p => p.PaisId == idPais).ToList()));
            api.MapGet("/GetLocalidades", (int idprovincia) => Results.Json(datos.Localidades.Where(l => l.ProvinciaId == idprovincia).ToList()));

            return app;
        }

        static bool Contiene(string texto, string buscado) =>
            texto != null && texto.Contains(buscado ?? "", StringComparison.OrdinalIgnoreCase);

        /// <summary>Stores a new client with a password made here and e-mailed; null when the e-mail is taken.</summary>
        static Cliente Registrar(Datos datos, Cliente nuevo)
        {
            nuevo.Email = nuevo.Email?.Trim();
            if (string.IsNullOrEmpty(nuevo.Email) || datos.Clientes.Any(c => string.Equals(c.Email, nuevo.Email, StringComparison.OrdinalIgnoreCase)))
                return null;
            nuevo.IdCliente = datos.Clientes.Select(c => c.IdCliente).DefaultIfEmpty(0).Max() + 1;
            nuevo.Sexo = "No Especificado";
            nuevo.Clave = NuevaClave();
            datos.Clientes.Add(nuevo);
            Enviar(nuevo.Email, "Datos de acceso", "Bienvenido, " + nuevo.Nombre + ". Su contraseña es: " + nuevo.Clave);
            return nuevo;
        }

        static string NuevaClave()
        {
            const string letras = "abcdefghjkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            return new string(Enumerable.Range(0, 8).Select(_ => letras[RandomNumberGenerator.GetInt32(letras.Length)]).ToArray());
        }

        /// <summary>The real server sends this e-mail; here it is printed.</summary>
        static void Enviar(string para, string asunto, string texto)
        {
            Console.WriteLine($"[correo] Para: {para} | Asunto: {asunto} | {texto}");
        }
    }
}
