/*
 * Holds the fixed company number and page size, plus a lazily created DataAPI shared by whoever
 * holds this controller.
 */
using System.Net.Http;
using TravelApp.Models;

namespace TravelApp
{
    public class DataController
    {
        /// <summary>
        /// App passes this value to GlobalVariables.AsignarConfiguracion, where 4 selects the
        /// matching configuration case.
        /// </summary>
        private const int EmpresaActual = 4;
        private const int PAQUETES_MOSTRAR = 9;
        private DataAPI api;

        public bool Actualizar { get; set; }

        public DataAPI API
        {
            get
            {
                if (api == null)
                {
                    api = new DataAPI();
                }
                return api;
            }
        }

        public int intEmpresaActual = EmpresaActual;

        /// <summary>
        /// Paquetes que mostraremos por página
        /// </summary>
        public int PaquetesMostrar = PAQUETES_MOSTRAR;

    }
}
