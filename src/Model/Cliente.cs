/*
 * Client account data: email and key, personal details and place fields. It has two checks of the
 * required fields. CheckData gives a yes or no answer, and GetDataError builds the matching
 * message text. Both test name, surnames, DNI and a rough email shape.
 */
using System;

namespace TravelApp.Model
{
    public class Cliente
    {
        public Cliente() { }

        /// <summary>
        /// Only the email is trimmed, not the key, and a null email throws NullReferenceException
        /// here.
        /// </summary>
        public Cliente(string email, string clave)
        {
            Email = email.Trim();
            Clave = clave;
        }

        public int IdCliente { get; set; }
        public string Email { get; set; }
        public string Nombre { get; set; }
        public string Apellidos { get; set; }
        public string DNI { get; set; }
        public string Clave { get; set; }
        public bool ConfirmadoEmail { get; set; }

        public int SexoId { get; set; }
        public string Sexo { get; set; }

        public DateTime? FechaNacimiento { get; set; }
        public string TelefonoMovil { get; set; }
        public string CodigoPostal { get; set; }
        public string Direccion { get; set; }
        
        /// <summary>
        /// Each place is held both as a display name and as a nullable id, like the ids that
        /// Localidad, Provincia and Pais carry.
        /// </summary>
        public string Localidad { get; set; }
        public int? LocalidadId { get; set; }
        
        public string Provincia { get; set; }
        public int? ProvinciaId { get; set; }

        public string Pais { get; set; }
        public int? PaisId { get; set; }

        /// <summary>
        /// Values are not trimmed here, so a name of only spaces passes this check.
        /// </summary>
        public bool CheckData()
        {
            if (string.IsNullOrEmpty(Nombre)) return false;
            if (string.IsNullOrEmpty(Apellidos)) return false;
            if (string.IsNullOrEmpty(DNI)) return false;
            if (string.IsNullOrEmpty(Email)) return false;
            if (!Email.Contains(".")) return false;
            if (!Email.Contains("@")) return false;
            if (Email.LastIndexOf(".") < Email.IndexOf("@")) return false;
            return true;

        }

        /// <summary>
        /// Builds the Spanish error text shown to the user for the fields that CheckData checks;
        /// unlike CheckData it trims values.
        /// </summary>
        public string GetDataError()
        {
            // The message always starts with this header, even when every field is fine, so an
            // empty result never means the data is valid; use CheckData for that.
            var Mensaje = "Los siguientes datos son incorrectos:\n\n";
            if (this.Nombre == null)
                Mensaje += "- El nombre es un campo obligatorio\n";
            else if (this.Nombre.Trim().Length <= 0)
                Mensaje += "- El nombre es un campo obligatorio\n";

            if (this.Apellidos == null)
                Mensaje += "- Los apellidos son un campo obligatorio\n";
            else if (this.Apellidos.Trim().Length <= 0)
                Mensaje += "- Los apellidos son un campo obligatorio\n";

            if (this.DNI == null)
                Mensaje += "- El DNI es un campo obligatorio\n";
            else if (this.DNI.Trim().Length <= 0)
                Mensaje += "- El DNI es un campo obligatorio\n";

            // Only the empty-field test trims; the three format tests below run on the untrimmed
            // Email, as CheckData does.
            if (this.Email == null)
                Mensaje += "- El correo electrónico es un campo obligatorio\n";
            else if (this.Email.Trim().Length <= 0)
                Mensaje += "- El correo electrónico es un campo obligatorio\n";
            else if (!Email.Contains("."))
                Mensaje += "- El correo electrónico no está en el formato correcto\n";
            else if (!Email.Contains("@"))
                Mensaje += "- El correo electrónico no está en el formato correcto\n";
            else if (Email.LastIndexOf(".") < Email.IndexOf("@"))
                Mensaje += "- El correo electrónico no está en el formato correcto\n";

            return Mensaje;
        }
    }
}
