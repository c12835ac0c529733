/*
 * Contact email, phone and address, filled by ConfiguracionService.GetDatosContacto.
 */
namespace TravelApp.Model
{
    public class ContactoAPI
    {
        public ContactoAPI(){}

        public string Email { get; set; }

        public string Telefono { get; set; }

        public string Direccion { get; set; }
    }
}
