/*
 * Application settings: two colours, contact phone, address and email, and a logo URL, keyed by
 * its own id and EmpresaWebId; ConfiguracionService.GetAppConfiguracion fills it.
 */
namespace TravelApp.Model
{
    public class AppConfiguracion
    {
        public int AppConfiguracionId { get; set; }
        public int EmpresaWebId { get; set; }

        public string MainColor { get; set; }
        public string AlterColor { get; set; }

        public string ContactoTelefono { get; set; }
        public string ContactoDireccion { get; set; }
        public string ContactoEmail { get; set; }

        public string LogoEmpresaUrl { get; set; }

        public AppConfiguracion() { }

    }
}
