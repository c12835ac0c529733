// Stand-in for what a phone's Xamarin.Forms platform gives the shared code: the platform services
// (main thread, timers, sizes, opening links), the system resources, and the store that keeps
// Application.Properties in a file between runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Movil
{
    public class Plataforma : IPlatformServices, ISystemResourcesProvider, IDeserializer
    {
        readonly Bucle bucle;
        readonly string archivoPropiedades;
        readonly Action<string> escribir;

        public Plataforma(Bucle bucle, string archivoPropiedades, Action<string> escribir)
        {
            this.bucle = bucle;
            this.archivoPropiedades = archivoPropiedades;
            this.escribir = escribir;
        }

        public bool IsInvokeRequired => !bucle.EnElHilo;
        /// <summary>
        /// Always Android here, whatever the host, unlike a real platform, which reports the system
        /// it runs on.
        /// </summary>
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Fixed to Light here, while a phone reports the theme its user has set.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => bucle.Encolar(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => bucle.Encolar(() =>
            {
                if (!callback()) timer.Dispose();
            }), null, interval, interval);
        }

        public void OpenUriAction(Uri uri) => escribir("(el teléfono abre " + uri + ")");

        /// <summary>
        /// Only prints here and the app keeps running, where a phone's platform closes it.
        /// </summary>
        public void QuitApplication() => escribir("(la aplicación se cierra)");

        public Ticker CreateTicker() => new TickerQuieto();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            var hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default here, while a phone's platform returns its system colors
        /// for the names it knows.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using var cliente = new HttpClient();
            var respuesta = await cliente.GetAsync(uri, cancellationToken);
            return await respuesta.Content.ReadAsStreamAsync(cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new Almacen(Path.Combine(Path.GetTempPath(), "TravelApp-cache"));

        /// <summary>A text line is about 20 high and 8 wide a character; the phone is 360 wide.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            double ancho = double.IsInfinity(widthConstraint) || widthConstraint <= 0 ? 360 : widthConstraint;
            string texto = (view as Label)?.Text ?? (view as Button)?.Text ?? "";
            double lineas = Math.Max(1, Math.Ceiling(texto.Length * 8 / ancho));
            return new SizeRequest(new Size(Math.Min(ancho, Math.Max(40, texto.Length * 8)), 20 * lineas + 10));
        }

        /// <summary>
        /// Empty here, so no system styles are provided, while a phone's platform fills this with
        /// its text styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        // Application.Properties, kept in a file as a phone keeps them in the app's storage.
        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> propiedades = new Dictionary<string, object>();
            if (File.Exists(archivoPropiedades))
            {
                using var lector = XmlReader.Create(archivoPropiedades);
                propiedades = (IDictionary<string, object>)new DataContractSerializer(typeof(Dictionary<string, object>)).ReadObject(lector);
            }
            return Task.FromResult(propiedades);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(archivoPropiedades)));
            using (var escritor = XmlWriter.Create(archivoPropiedades))
                new DataContractSerializer(typeof(Dictionary<string, object>)).WriteObject(escritor, new Dictionary<string, object>(properties));
            return Task.CompletedTask;
        }

        /// <summary>The app's own storage, where Xamarin.Forms keeps its cache of downloaded images.</summary>
        class Almacen : IIsolatedStorageFile
        {
            readonly string raiz;
            public Almacen(string raiz) { this.raiz = raiz; Directory.CreateDirectory(raiz); }
            string Ruta(string path) => Path.Combine(raiz, path);
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Ruta(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Ruta(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Ruta(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Ruta(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Ruta(path), mode, access, share));
        }

        /// <summary>No animations are drawn here, so the ticker never ticks.</summary>
        class TickerQuieto : Ticker
        {
            protected override void EnableTimer() { }
            protected override void DisableTimer() { }
        }
    }
}
