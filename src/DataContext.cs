/*
 * Base class for the service classes: it wraps an HttpClient aimed at GlobalVariables.UrlAPI and
 * turns GET and POST calls under the backGridWebApi path into deserialized JSON. Subclasses pass a
 * relative path with its query string to JsonGeto or JsonPost and cast the returned object
 * themselves.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using TravelApp.Model;
using TravelApp.Models;

namespace TravelApp
{
    public class DataContext
    {
        public bool debug;

        private const string API_CONTROLLER = "backGridWebApi";
        private const string API_MEDIATYPE = "application/json";

        private HttpClient cliente = null;
        private HttpResponseMessage response = null;

        /// <summary>
        /// This is read once per instance, before the constructor body runs; a null address makes
        /// new Uri in GetInstance throw.
        /// </summary>
        public string API_URI = GlobalVariables.UrlAPI;

        public DataContext()
        {
            this.GetInstance();
        }

        protected void GetInstance()
        {
            cliente = new HttpClient();
            cliente.BaseAddress = new Uri(API_URI);
            cliente.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(API_MEDIATYPE));
            cliente.DefaultRequestHeaders.Add("User-Agent", "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.2; WOW64; Trident / 6.0)");
            // Bodies above 256000 bytes fail rather than being buffered, and requests give up
            // after ten seconds.
            cliente.MaxResponseContentBufferSize = 256000;
            cliente.Timeout = TimeSpan.FromSeconds(10);
        }

        protected async Task<object> JsonGeto<T>(string get, T model) where T : class
        {
            try
            {
                //Usaremos esto para hacer pruebas
                if (debug == true)
                {
                    Pruebas oPruebas = new Pruebas();
                    string js1 = JsonConvert.SerializeObject(oPruebas.GetPaquetes());

                    string js = JsonConvert.SerializeObject(new JsonObject { Valor = Convert.ToBase64String(Encoding.UTF8.GetBytes(js1)) });
                    JsonObject j = JsonConvert.DeserializeObject<JsonObject>(js);
                    Byte[] bytes = Convert.FromBase64String(j.Valor);
                    string decodeResult = Encoding.UTF8.GetString(bytes, 0, bytes.Length);


                    return JsonConvert.DeserializeObject<T>(decodeResult);
                }
                else
                {


                    // Cancels any request still running on this same client; the header is removed
                    // before it is added so repeated calls do not duplicate it.
                    cliente.CancelPendingRequests();
                    cliente.DefaultRequestHeaders.Remove("yolo");
                    cliente.DefaultRequestHeaders.Add("yolo", "valordelheader");
                    response = await cliente.GetAsync(API_CONTROLLER + "/" + get);

                    if (response.IsSuccessStatusCode)
                    {
                        string js = await response.Content.ReadAsStringAsync();

                        if (js != "")
                        {
                            return JsonConvert.DeserializeObject<T>(js);
                        }
                    }
                    else
                    {
                        // The return type is object so that this branch can give a boxed false
                        // instead of a T; a success with an empty body falls through to null.
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return null;
        }

        protected async Task<bool> JsonGeto(string get)
        {
            var item = await this.JsonGeto<object>(get, new object());
            // A body of true deserializes to a boxed bool whose text bool.Parse reads back. Empty
            // bodies and error statuses give false, and a body that is not a boolean throws
            // FormatException.
            return item != null && bool.Parse(item.ToString());
        }

        protected async Task<object> JsonPost<T, R>(string lasturl, T model, R model2, object oItem) where T : class where R : class
        {
            try
            {
                // model and model2 are never read and only let the compiler infer T and R; oItem
                // must be a T or the cast throws.
                string json = JsonConvert.SerializeObject((T)oItem);
                StringContent contenido = new StringContent(json, Encoding.UTF8, API_MEDIATYPE);
                HttpResponseMessage response = null;


                response = await cliente.PostAsync(API_CONTROLLER + "/" + lasturl, contenido);


                if (response.IsSuccessStatusCode)
                {
                    string result = await response.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<R>(result);
                }

                return false;
            }
            catch (Exception)
            {
                throw;
            }
        }

    }
}
