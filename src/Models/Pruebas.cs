/*
 * Supplies fixed sample data: GetPaquetes returns three packages from provider 1, each with a
 * price and a lower discounted price.
 */
using System.Collections.Generic;
using TravelApp.Model;

namespace TravelApp.Models
{
    public class Pruebas
    {
        public Pruebas()
        {
        }

        /// <summary>
        /// DataContext.JsonGeto uses this when its debug flag is set, in place of a server
        /// response. A new list is built on every call, so changes made by one caller do not reach
        /// the next.
        /// </summary>
        public List<Paquete> GetPaquetes()
        {
            List<Paquete> pqt = new List<Paquete>
            {
                new Paquete
                {
                   // Ids 1 to 3 are unique within the list; packages 2 and 3 share the same
                   // description text.
                   IdPaquete= 1,
                   IdProveedor=1,
                   Proveedor="Proveedor 1",
                   Titulo="Paquete 1",
                   Descripcion="Desccripción del paquete1 sadasdasdasdasdasdasdasdasdasdasdads",
                   Precio=10,
                   PrecioDescuento=5

                },
                  new Paquete
                {
                   IdPaquete= 2,
                   IdProveedor=1,
                   Proveedor="Proveedor 1",
                   Titulo="Paquete 2",
                   Descripcion="Desccripción del paquete2 sadasdasdasdasdasdasdasdasdasdasdads",
                   Precio=12,
                   PrecioDescuento=3

                },
                    new Paquete
                {
                   IdPaquete= 3,
                   IdProveedor=1,
                   Proveedor="Proveedor 1",
                   Titulo="Paquete 3",
                   Descripcion="Desccripción del paquete2 sadasdasdasdasdasdasdasdasdasdasdads",
                   Precio=11,
                   PrecioDescuento=7
                }

            };

            return pqt;
        }
    }
}
