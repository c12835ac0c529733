/*
 * Loads the lists of countries, provinces and towns through the inherited JsonGeto, with an empty
 * list passed alongside. Provinces are filtered by a country id and towns by a province id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using TravelApp.Model;

namespace TravelApp.Service
{
    public class DireccionService : DataContext
    {
        public DireccionService() {}
        public async Task<List<Pais>> GetPaises()
        {
            object x = await JsonGeto<List<Pais>>("GetPaises", new List<Pais>());
            return (List<Pais>)x;
        }

        public async Task<List<Provincia>> GetProvincias(int idPais)
        {
            // The id goes into the query string as idPais; the town call below uses the lowercase
            // name idprovincia.
            object x = await JsonGeto<List<Provincia>>("GetProvincias?idPais="+idPais, new List<Provincia>());
            return (List<Provincia>)x;
        }

        public async Task<List<Localidad>> GetLocalidades(int idProvincia)
        {
            object x = await JsonGeto<List<Localidad>>("GetLocalidades?idprovincia=" + idProvincia, new List<Localidad>());
            // As in the other calls, a direct cast, so a result of another type throws
            // InvalidCastException.
            return (List<Localidad>)x;
        }
    }
}
