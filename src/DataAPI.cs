/*
 * Gives one entry point to the REST services. Each service is created on first access and the same
 * instance is returned afterwards, so each one keeps its own HttpClient for the life of this
 * DataAPI. Each service captures the API address when it is built, so GlobalVariables must be
 * configured before the first access.
 */
using System.Net.Http;
using TravelApp.Models;
using TravelApp.Service;

namespace TravelApp
{
    public class DataAPI
    {
        PaqueteService paquete;
        DirectorioService directorio;
        ClienteService cliente;
        DireccionService direcciones;
        ConfiguracionService appconfiguracion;

        public DataAPI()
        {
        }

        /// <summary>
        /// Every read builds a new DataContext, and so a new HttpClient, only to return the address
        /// it captured from GlobalVariables.UrlAPI.
        /// </summary>
        public string Url
        {
            get
            {
                DataContext dataContext = new DataContext();

                return dataContext.API_URI;
            }
        }

        public PaqueteService Paquete
        {
            get
            {
                // The field is null only before the first read.
                if (paquete == null)
                {
                    paquete = new PaqueteService();
                }
                return paquete;
            }
        }

        public DirectorioService Directorio
        {
            get
            {
                if (directorio == null)
                {
                    directorio = new DirectorioService();
                }
                return directorio;
            }
        }

        public ClienteService Cliente
        {
            get
            {
                if (cliente == null)
                {
                    cliente = new ClienteService();
                }
                return cliente;
            }
        }

        public DireccionService Direcciones
        {
            get
            {
                if (direcciones == null)
                {
                    direcciones = new DireccionService();
                }
                return direcciones;
            }
        }

        public ConfiguracionService Appconfiguracion
        {
            get
            {
                if (appconfiguracion == null)
                {
                    appconfiguracion = new ConfiguracionService();
                }
                return appconfiguracion;
            }
        }
    }
}
