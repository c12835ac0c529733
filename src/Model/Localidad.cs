/*
 * A town with its name and its province, held both as an object and as a nullable id.
 */
namespace TravelApp.Model
{
    public class Localidad
    {
        public int LocalidadId { get; set; }
        public string Nombre { get; set; }

        public Provincia Provincia { get; set; }
        public int? ProvinciaId { get; set; }

        public Localidad() { }
    }
}
