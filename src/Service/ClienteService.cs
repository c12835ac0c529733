/*
 * Client account calls against the backend: each method builds a relative path with query
 * parameters, URL-encoding every string, and relies on DataContext for the request and JSON
 * decoding.
 */
using Newtonsoft.Json;
using System.Net;
using System.Threading.Tasks;
using TravelApp.Model;

namespace TravelApp.Service
{
    public class ClienteService : DataContext
    {
        public ClienteService() : base()
        {
        }

        public async Task<Cliente> GetCliente(int idcliente)
        {
            var item = await this.JsonGeto("GetClientePorId?idcliente=" + idcliente, new Cliente());
            // A null result passes through the cast as null.
            return (Cliente)item;
        }

        public async Task<Cliente> GetCliente(string email, string clave)
        {
            var item = await this.JsonGeto("GetCliente?email=" + WebUtility.UrlEncode(email) + "&clave=" + WebUtility.UrlEncode(clave), new Cliente());
            return (Cliente)item;

        }

        public async Task<bool> CheckCliente(string email, string clave)
        {
            // The credentials travel in the GET query string, and the server's true or false body
            // becomes the result through the boolean JsonGeto.
            var item = await this.JsonGeto("CheckCliente?email=" + WebUtility.UrlEncode(email) + "&clave=" + WebUtility.UrlEncode(clave));
            return item;
        }

        public async Task<bool> RegistrarCliente(string nombre, string email)
        {
            var item = await this.JsonGeto("RegistrarCliente?nombre=" + WebUtility.UrlEncode(nombre) + "&email=" + WebUtility.UrlEncode(email));
            return item;
        }

        public async Task<Cliente> RegistrarCliente(Cliente oCliente)
        {
            // The two new Cliente arguments only fix the request and response types; oCliente is
            // posted as JSON and the reply is read back as a Cliente.
            var item = await this.JsonPost("PostRegistrarCliente", new Cliente(), new Cliente(), oCliente);
            return (Cliente)item;
        }

        public async Task<bool> RecuperarPass(string email)
        {
            var item = await this.JsonGeto("RecuperarPass?email=" + WebUtility.UrlEncode(email));
            return item;
        }

        public async Task<bool> EditarCliente(Cliente cliente)
        {
            // The whole Cliente is serialized to JSON and sent URL-encoded as one query parameter
            // of a GET, not as a request body.
            var jsonmodelo = JsonConvert.SerializeObject(cliente);

            var resultado = await this.JsonGeto("EditarCliente?cliente=" + WebUtility.UrlEncode(jsonmodelo) + "");
            return resultado;
        }

        public async Task<bool> EliminarCuenta(int ClienteId)
        {
            var resultado = await this.JsonGeto("EliminarCuenta?idcliente=" + ClienteId + "");
            return resultado;
        }
    }

}
