/*
 * Fetches three settings objects through the inherited JsonGeto, each by its endpoint name with an
 * empty instance passed alongside. Each method then casts the object result to the expected type.
 */
using System;
using System.Threading.Tasks;

using TravelApp.Model;

namespace TravelApp.Service
{
    public class ConfiguracionService : DataContext
    {
        public ConfiguracionService() { }

        public async Task<AppConfiguracion> GetAppConfiguracion()
        {
            object x = await JsonGeto<AppConfiguracion>("GetAppConfiguracion", new AppConfiguracion());
            // A direct cast, so a result of another type throws InvalidCastException, while null
            // passes through as null.
            return (AppConfiguracion)x;
        }

        public async Task<StripeKeyAPI> GetStripeKey()
        {
            object x = await JsonGeto<StripeKeyAPI>("GetStripeKey", new StripeKeyAPI());
            return (StripeKeyAPI)x;
        }

        public async Task<ContactoAPI> GetDatosContacto()
        {
            object x = await JsonGeto<ContactoAPI>("GetDatosContacto", new ContactoAPI());
            return (ContactoAPI)x;
        }
    }
}
