using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using TravelApp.Service;
using Xunit;

namespace TravelApp.Tests
{
    /// <summary>The service layer's calls that no page makes, against the stub server.</summary>
    public class ServiceTests
    {
        [Fact]
        public async Task CallsNoPageUses_AndSamplePackagesInDebug()
        {
            using var s = new Sesion();
            var api = new DataAPI();
            Assert.Equal("http://client-four.example", api.Url);
            Assert.Equal("36A9E1", (await api.Appconfiguracion.GetAppConfiguracion()).MainColor);
            Assert.True(await api.Cliente.RegistrarCliente("Luis", "luis@example.com"));
            Assert.False(await api.Cliente.RegistrarCliente("Ana", "ana.garcia@example.com"));

            var muestra = await new PaqueteService { debug = true }.GetPaquetes(9, 0);
            Assert.Equal(new[] { "Paquete 1", "Paquete 2", "Paquete 3" }, muestra.Select(p => p.Titulo));

            // A call that cannot reach the server fails with the connection's own error.
            s.ApagarServidor();
            await Assert.ThrowsAnyAsync<HttpRequestException>(() => api.Cliente.CheckCliente("ana.garcia@example.com", "Viaje2030"));
        }
    }
}
