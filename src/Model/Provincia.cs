namespace TravelApp.Model
{
    /// <summary>
    /// Province entry; PaisId links it to a country.
    /// </summary>
    public class Provincia
    {
        public int ProvinciaId { get; set; }
        public string Nombre { get; set; }

        public Pais Pais { get; set; }
        public int? PaisId { get; set; }

        public Provincia() { }
    }
}
