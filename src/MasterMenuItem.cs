/*
 * Menu entry model whose icon glyph is derived from a hex code point.
 */
using System;
using System.Globalization;

namespace TravelApp
{
    public class MasterMenuItem
    {
        public MasterMenuItem()
        {
        }

        public string Titulo { get; set; }

        public string Icono
        {
            get
            {
                // A Unicode value of f015 parses to 0xF015 and yields that character; null or
                // non-hex text throws.
                return Char.ConvertFromUtf32(int.Parse(this.Unicode, NumberStyles.HexNumber));
            }
        }
        public string Unicode { get; set; }



        public Type TargetType { get; set; }

        public string Color { get; set; }
    }
}
