/*
 * A country id and name, listed by DireccionService.GetPaises.
 */
namespace TravelApp.Model
{
    public class Pais
    {
        public int PaisId { get; set; }
        public string Nombre { get; set; }

        public Pais() {}
    }
}
