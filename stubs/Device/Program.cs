// Stand-in for the phone: starts the real App headless and reads one command a line from
// standard input (see the README); `quit` or the end of input sleeps the app and stops.
using System;
using System.IO;
using Movil;

var archivo = Environment.GetEnvironmentVariable("TRAVELAPP_PROPIEDADES")
    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TravelApp", "Properties.xml");
var telefono = new Telefono(archivo);
Console.Write(telefono.Arrancar());
string linea;
while ((linea = Console.ReadLine()) != null)
{
    linea = linea.Trim();
    if (linea.Length == 0) continue;
    if (Console.IsInputRedirected) Console.WriteLine("> " + linea);
    if (linea == "quit") break;
    Console.Write(telefono.Ejecutar(linea));
}
Console.Write(telefono.Salir());
