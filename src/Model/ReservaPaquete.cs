/*
 * A client's booking of a package: date, seats, final price, title, image, state and a Stripe
 * token, with read-only texts for display.
 */
using System;


namespace TravelApp.Model
{
    public class ReservaPaquete
    {
        public ReservaPaquete() {  }

        public int PaqueteId { get; set; }
        public int ClienteId { get; set; }
        public DateTime FechaReserva { get; set; }
        public string FechaReservaString
        {
            get
            {
                // Uses the current culture's short date format.
                return this.FechaReserva.ToShortDateString();
            }
        }

        public int NumeroPlazasReservadas { get; set; }
        public decimal PrecioFinalPaquete { get; set; }
        public string TituloPaquete { get; set; }
        public string ImagenUrl { get; set; }
        public string Imagen {
            get
            {
                // An empty or null URL falls back to the same placeholder Paquete uses; otherwise
                // the URL is joined to GlobalVariables.UrlAPI.
                if (ImagenUrl == "" || ImagenUrl == null) return "imgnodisponible.png"; else return GlobalVariables.UrlAPI + this.ImagenUrl;
            }
        }
        public string PrecioYPlazas
        {
            // For example, 2 seats at 150 gives "2 plazas reservadas por 150€".
            get { return this.NumeroPlazasReservadas + " plazas reservadas por " + this.PrecioFinalPaquete + "€"; }
        }

        public string Estado { get; set; }
        public string TokenStripe { get; set; }
    }
}
