namespace TravelApp.Model
{
    /// <summary>
    /// Wraps one value as Valor, the shape that JsonObject reads back.
    /// </summary>
    public class a<T>
    {
        public T Valor { get; set; }

        public a(T valor)
        {
            Valor = valor;
        }
    }
}
