/*
 * Fetches every Directorio in one GET with no paging, returning null when the server answers with
 * an empty body.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TravelApp.Model;
using TravelApp.Models;

namespace TravelApp.Service
{
    public class DirectorioService : DataContext
    {
        public DirectorioService() : base()
        {

        }


        public async Task<List<Directorio>> GetDirectorios()
        {
            var item = await this.JsonGeto("GetDirectorios", new List<Directorio>());
            return (List<Directorio>)item;
        }

    }
}
