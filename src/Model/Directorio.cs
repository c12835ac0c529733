/*
 * A named directory entry with a count and an icon character built from a hex code point.
 */
using System;
using System.Globalization;

namespace TravelApp.Model
{
    public class Directorio
    {
        public int IdDirectorio { get; set; }

        public string Nombre { get; set; }

        public string Icono
        {
            get
            {
                // Unicode is parsed as hex, so "1F600" gives 0x1F600. A null, non-hex or
                // out-of-range value throws.
                return Char.ConvertFromUtf32(int.Parse(
                    this.Unicode, NumberStyles.HexNumber));
            }
        }

        public string Unicode { get; set; }

        public int Cantidad { get; set; }

        public string NombreConCantidad
        {
            get { return this.Nombre + " (" + this.Cantidad + ")"; }
        }
    }
}
