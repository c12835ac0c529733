/*
 * Package catalogue and booking calls: lists are paged by take and skip, and the search and
 * directory variants fall back to the plain paged list when their filter is empty. Bookings are
 * sent as a JSON-encoded query parameter and answered with a boolean.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using TravelApp.Model;
using TravelApp.Models;

namespace TravelApp.Service
{
    public class PaqueteService : DataContext
    {
        public PaqueteService() : base()
        {
        }

        public async Task<List<Paquete>> GetPaquetes(int take, int skip)
        {
            // take is the page size and skip is the number of items passed over; with nine per
            // page, take=9 and skip=18 requests the third page.
            var item = await this.JsonGeto("GetPaquetes?take=" + take + "&skip=" + skip, new List<Paquete>());
            return (List<Paquete>)item;
        }

        public async Task<Paquete> GetPaquete(int idpaquete)
        {
            var item = await this.JsonGeto("GetPaquete?idpaquete=" + idpaquete, new Paquete());
            return (Paquete)item;
        }

        public async Task<List<Paquete>> GetPaquetesPorBusqueda(string busqueda, int take, int skip)
        {
            // Whitespace-only text counts as no search, and a null busqueda throws on Trim.
            if (busqueda.Trim().Length > 0)
            {
                var item = await this.JsonGeto("GetPaquetesPorBusqueda?busqueda=" + WebUtility.UrlEncode(busqueda) + "&take=" + take + "&skip=" + skip, new List<Paquete>());
                return (List<Paquete>)item;
            }
            else
            {
                var item = await this.GetPaquetes(take, skip);
                return item;
            }
        }

        public async Task<List<Paquete>> GetPaquetesPorDirectorio(int iddirectorio, int take, int skip)
        {
            // Zero or negative ids mean no directory filter.
            if (iddirectorio > 0)
            {
                var item = await this.JsonGeto("GetPaquetesPorDirectorio?directorioid=" + iddirectorio + "&take=" + take + "&skip=" + skip, new List<Paquete>());
                return (List<Paquete>)item;
            }
            else
            {
                var item = await this.GetPaquetes(take, skip);
                return item;
            }
        }

        public async Task<bool> ReservarPaquete(ReservaPaquete ReservaPaquete)
        {
            var jsonmodelo = Newtonsoft.Json.JsonConvert.SerializeObject(ReservaPaquete);

            // This is sent as a GET whose query carries the whole serialized booking; the result
            // is true only when the server's body is true.
            var resultado = await this.JsonGeto("ReservarPaquete?reservapaquete=" + WebUtility.UrlEncode(jsonmodelo) + "");
            return resultado;
        }

        public async Task<List<ReservaPaquete>> GetReservaPaquetes(int idcliente)
        {
            var item = await this.JsonGeto("GetReservaPaquetes?idcliente=" + idcliente, new List<ReservaPaquete>());
            return (List<ReservaPaquete>)item;
        }

    }
}
