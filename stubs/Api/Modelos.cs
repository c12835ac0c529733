// Replacement for the agency's server (backGridWebApi): its own records, shaped as the app's
// src/Model classes read them. It does not reference src/.
using System.Text.Json.Nodes;

namespace Api
{
    public class Paquete
    {
        public int IdPaquete { get; set; }
        public int? IdProveedor { get; set; }
        public string Proveedor { get; set; }
        public string Titulo { get; set; }
        public string Descripcion { get; set; }
        public string Itinerario { get; set; }
        public string DescripcionBreve { get; set; }
        public string CondicionesLegales { get; set; }
        public List<string> ImagenesUrl { get; set; } = new();
        public decimal Precio { get; set; }
        public decimal PrecioDescuento { get; set; }
        public int NumPlazas { get; set; }
        public List<DateTime> FechasDisponibles { get; set; } = new();
        public bool PagoOnline { get; set; }
        /// <summary>The categories (directorios) the package belongs to.</summary>
        public List<int> Directorios { get; set; } = new();
    }

    public class Directorio
    {
        public int IdDirectorio { get; set; }
        public string Nombre { get; set; }
        public string Unicode { get; set; }
        public int Cantidad { get; set; }
    }

    public class Cliente
    {
        public int IdCliente { get; set; }
        public string Email { get; set; }
        public string Nombre { get; set; }
        public string Apellidos { get; set; }
        public string DNI { get; set; }
        public string Clave { get; set; }
        public bool ConfirmadoEmail { get; set; }
        public int SexoId { get; set; }
        public string Sexo { get; set; }
        public DateTime? FechaNacimiento { get; set; }
        public string TelefonoMovil { get; set; }
        public string CodigoPostal { get; set; }
        public string Direccion { get; set; }
        public string Localidad { get; set; }
        public int? LocalidadId { get; set; }
        public string Provincia { get; set; }
        public int? ProvinciaId { get; set; }
        public string Pais { get; set; }
        public int? PaisId { get; set; }
    }

    public class ReservaPaquete
    {
        public int PaqueteId { get; set; }
        public int ClienteId { get; set; }
        public DateTime FechaReserva { get; set; }
        public int NumeroPlazasReservadas { get; set; }
        public decimal PrecioFinalPaquete { get; set; }
        public string TituloPaquete { get; set; }
        public string ImagenUrl { get; set; }
        public string Estado { get; set; }
        public string TokenStripe { get; set; }
    }

    public class Pais
    {
        public int PaisId { get; set; }
        public string Nombre { get; set; }
    }

    public class Provincia
    {
        public int ProvinciaId { get; set; }
        public string Nombre { get; set; }
        public int? PaisId { get; set; }
    }

    public class Localidad
    {
        public int LocalidadId { get; set; }
        public string Nombre { get; set; }
        public int? ProvinciaId { get; set; }
    }

    /// <summary>The seed file's contents; the server changes them in memory only.</summary>
    public class Datos
    {
        public List<Paquete> Paquetes { get; set; } = new();
        public List<Directorio> Directorios { get; set; } = new();
        public List<Cliente> Clientes { get; set; } = new();
        public List<ReservaPaquete> Reservas { get; set; } = new();
        public List<Pais> Paises { get; set; } = new();
        public List<Provincia> Provincias { get; set; } = new();
        public List<Localidad> Localidades { get; set; } = new();
        public JsonObject AppConfiguracion { get; set; }
        public JsonObject StripeKey { get; set; }
        public JsonObject DatosContacto { get; set; }
    }
}
