/*
 * A travel package with its provider, texts, images, prices, seats and dates. Read-only properties
 * shorten the texts, choose an image path and format the prices for display. Image paths are built
 * on GlobalVariables.UrlAPI, with a local placeholder file when there is no image.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace TravelApp.Model
{
    public class Paquete
    {
        public Paquete()
        {
            // Descripcion is always null at this point, so it starts as an empty string; the other
            // texts stay null.
            if (this.Descripcion == null) this.Descripcion = "";
        }

        public int IdPaquete { get; set; }
        public int? IdProveedor { get; set; }
        public string Proveedor { get; set; }


        public string Titulo { get; set; }
        public string TituloFixed
        {
            get
            {
                // A title over 50 characters is cut to 50 and gets "...", so a 60-character title
                // shows as 53. A null Titulo throws.
                if (this.Titulo.Length > 50)
                    return this.Titulo.Substring(0, 50) + "...";
                else
                    return this.Titulo;
            }
        }

        public string Descripcion { get; set; }
        public string Itinerario { get; set; }
        public string DescripcionBreve { get; set; }
        public string CondicionesLegales { get; set; }
        public string DescripcionBreveFixed
        {
            get
            {
                int numletras = 200;
                // Null is treated as empty, so this never throws, and text over 200 characters is
                // cut to 200 plus "...".
                string micadena = this.DescripcionBreve != null ? this.DescripcionBreve : "";
                if (micadena.Length > numletras)
                    micadena = micadena.Substring(0, numletras) + "...";
                return micadena;
            }
        }

        public string ImagenUrl { get; set; }
        public List<string> ImagenesUrl { get; set; }
        public string Imagen
        {
            get
            {
                // Only the first image is used. A null list, an empty list or an empty first entry
                // gives the placeholder.
                if (this.ImagenesUrl == null || this.ImagenesUrl.Count == 0 || this.ImagenesUrl.First() == "")
                    return "imgnodisponible.png";
                else
                    return GlobalVariables.UrlAPI + this.ImagenesUrl.First();
            }
        }

        public decimal Precio { get; set; }
        public decimal PrecioDescuento { get; set; }
        public string PrecioString
        {
            get
            {
                // The full price shows only when it differs from the discounted one. "0.##" rounds
                // to at most two decimals with no trailing zeros, so 120.00 gives "120€" and
                // 89.999 gives "90€".
                if (Precio == PrecioDescuento)
                    return "";
                else
                    return string.Format("{0:0.##}", this.Precio) + "€";
            }
        }

        public string PrecioDescuentoString
        {
            get
            {
                return string.Format("{0:0.##}", this.PrecioDescuento) + "€";
            }
        }

        public int NumPlazas { get; set; }
        public List<DateTime> FechasDisponibles { get; set; }

        public bool PagoOnline { get; set; }

        public double ImagenHeight { get; set; }
    }
}
