/*
 * Wraps a single string value, Valor, in an object.
 */
namespace TravelApp.Model
{
    public class JsonObject
    {
        public string Valor { get; set; }

        public JsonObject () {}
    }
}
