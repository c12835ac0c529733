/*
 * Process-wide configuration: AsignarConfiguracion fills the static fields with the API address,
 * hex colors, item label and logo file names for one numbered company, and App, MainPage and
 * DataContext read them afterwards.
 */
using TravelApp.Models;

namespace TravelApp
{
    public static class GlobalVariables
    {
        public static string UrlAPI;
        public static string MainColor;
        public static string AlterColor;
        public static string TituloTextColor;
        public static string TextColor;
        public static string BotonTextColor;
        public static string  NombrePaquetes;
        public static string LogoEmpresa;
        public static string LogoMenu;
        public const string AndroidIcon = "@drawable/iconMelroraTT";
        public const string NombreApp = "Sample Tours";

        public static void AsignarConfiguracion(int opcion)
        {
            // Colors are six-digit hex strings without a leading #, as passed to Color.FromHex;
            // these two are set for every option, including unknown ones.
            BotonTextColor = "ffffff";
            TextColor = "000000";
            switch (opcion)
            {
                // Option 0 leaves LogoEmpresa and LogoMenu untouched, so they keep any earlier
                // values or stay null.
                case 0:
                    UrlAPI = "http://192.168.0.186:9536/";
                    MainColor = "7c4fd1";
                    AlterColor = "565656";
                    TituloTextColor = "7c4fd1";
                    NombrePaquetes = "Paquetes";
                    break;
                case 1:
                    UrlAPI = "http://client-one.example";
                    MainColor = "009200";
                    AlterColor = "565656";
                    TituloTextColor = "BE1622";
                    NombrePaquetes = "Circuitos";
                    LogoEmpresa = "LogoQuaraVelGuides.png";
                    LogoMenu = "LogoCNGBlanc.png";
                    break;
                case 2:
                    UrlAPI = "http://client-two.example";
                    MainColor = "8C2318";
                    AlterColor = "565656";
                    TituloTextColor = "8C2318";
                    NombrePaquetes = "Experiencias";
                    LogoEmpresa = "LogoSoltetro.png";
                    LogoMenu = "LogoDivulgBlanc.png";
                    break;
                // Case order does not matter; option 4 is the one DataController currently
                // supplies.
                case 4:
                    UrlAPI = "http://client-four.example";
                    MainColor = "36A9E1";
                    AlterColor = "565656";
                    TituloTextColor = "F39200";
                    NombrePaquetes = "Actividades";
                    LogoEmpresa = "LogoMelroraTravelTour.png";
                    LogoMenu = "LogoGalteNorBlanc.png";
                    break;
                case 3:
                    UrlAPI = "http://client-three.example";
                    MainColor = "F3963B";
                    AlterColor = "565656";
                    TituloTextColor = "00B1C7";
                    NombrePaquetes = "Paquetes";
                    LogoEmpresa = "LogoWeldeTecMDT.png";
                    LogoMenu = "LogoWeldeTecBlanc.png";
                    break;
            
                // An unmatched option sets only the two colors above, so UrlAPI keeps its previous
                // value or stays null, and a null address makes the DataContext constructor throw.
                default:
                    break;
            }
        }
    }
}
