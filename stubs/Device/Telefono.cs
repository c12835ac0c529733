// Stand-in for the phone: creates the real App on one thread, as a phone's platform does, and lets
// a person or a test use it with typed commands, printing what the screen would show as text.
// What it does for the pages is what a platform does plainly: Appearing/Disappearing as the page
// on top changes, alerts shown and answered, the back button, taps, typing, lists and links.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using TravelApp;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Movil
{
    public class Telefono
    {
        static readonly PropertyInfo PlataformaActiva = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        readonly Bucle bucle = new Bucle();
        readonly StringBuilder salida = new StringBuilder();
        readonly string archivoPropiedades;
        readonly List<AlertArguments> alertas = new List<AlertArguments>();
        readonly HashSet<Element> conectados = new HashSet<Element>();
        List<Page> visibles = new List<Page>();
        Page ultimaArriba;
        Page paginaDistribuida;
        App app;

        public Telefono(string archivoPropiedades)
        {
            this.archivoPropiedades = archivoPropiedades;
        }

        /// <summary>Starts the app as a phone does, and returns what it showed until it went quiet.</summary>
        public string Arrancar()
        {
            bucle.DespuesDeCadaPaso = error =>
            {
                if (error != null) Escribir("ERROR: " + error.GetBaseException().Message);
                if (app != null) ActualizarPaginas();
            };
            bucle.Invocar(() =>
            {
                var plataforma = new Plataforma(bucle, archivoPropiedades, Escribir);
                Device.PlatformServices = plataforma;
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.RegisterSingleton<ISystemResourcesProvider>(plataforma);
                DependencyService.RegisterSingleton<IDeserializer>(plataforma);
                MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (pagina, alerta) =>
                {
                    alertas.Add(alerta);
                    var botones = Botones(alerta).Select((b, i) => $"[{i + 1}: {b}]");
                    Escribir($"ALERTA «{alerta.Title}»: {alerta.Message?.TrimEnd()} {string.Join(" ", botones)}");
                });

                app = new App();
                app.DescendantAdded += (s, e) => Conectar(e.Element);
                app.SendStart();
                ultimaArriba = Arriba();
                Escribir(Mostrar(ultimaArriba));
                return 0;
            });
            Esperar();
            return TomarSalida();
        }

        /// <summary>Runs one command, waits for the app to go quiet, and returns what was printed.</summary>
        public string Ejecutar(string comando)
        {
            try
            {
                bucle.Invocar(() => { Orden(comando.Trim()); return 0; });
            }
            catch (Exception e)
            {
                Escribir("ERROR: " + e.GetBaseException().Message);
            }
            Esperar();
            return TomarSalida();
        }

        /// <summary>The app goes to sleep (it saves its properties), then the phone stops.</summary>
        public string Salir()
        {
            if (app != null)
            {
                bucle.Invocar(() => { app.SendSleep(); return 0; });
                Esperar();
                bucle.Invocar(() => { MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName); return 0; });
                app = null;
            }
            bucle.Parar();
            return TomarSalida();
        }

        void Orden(string comando)
        {
            var partes = comando.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (partes.Length == 0) return;
            string resto = string.Join(" ", partes.Skip(1));
            string medio = string.Join(" ", partes.Skip(1).Take(partes.Length - 2));
            int numero = 0;
            bool conNumero = partes.Length > 2 && int.TryParse(partes.Last(), out numero);

            switch (partes[0])
            {
                case "show": Escribir(Mostrar(Arriba())); break;
                case "menu": Escribir(Mostrar((app.MainPage as FlyoutPage)?.Flyout)); break;
                case "tap": Tocar(resto); break;
                case "type":
                    if (partes.Length < 2) goto default;
                    Teclear(partes[1], string.Join(" ", partes.Skip(2)));
                    break;
                case "search": Buscar<SearchBar>(resto)?.OnSearchButtonPressed(); break;
                case "pick" when conNumero:
                    var picker = Buscar<Picker>(medio);
                    if (picker != null) picker.SelectedIndex = numero;
                    break;
                case "step" when conNumero:
                    var stepper = Buscar<Stepper>(medio);
                    if (stepper != null) stepper.Value = numero;
                    break;
                case "row" when conNumero:
                    var lista = Buscar<ListView>(medio);
                    if (lista != null) ((IListViewController)lista).NotifyRowTapped(numero - 1, null);
                    break;
                case "scroll":
                    var desplazada = Buscar<ListView>(resto);
                    var celdas = desplazada == null ? null : Celdas(desplazada);
                    if (celdas != null && celdas.Count > 0) ((IListViewController)desplazada).SendCellAppearing(celdas.Last());
                    break;
                case "refresh":
                    var refrescada = Buscar<ListView>(resto);
                    if (refrescada != null) ((IListViewController)refrescada).SendRefreshing();
                    break;
                case "back": Atras(); break;
                case "answer" when partes.Length == 2 && int.TryParse(partes[1], out numero): Responder(numero); break;
                case "sleep": app.SendSleep(); break;
                case "resume": app.SendResume(); break;
                default:
                    Escribir("Órdenes: show, menu, tap X, type X TEXTO, search X, pick X N, step X N, row X N, scroll X, refresh X, back, answer N, sleep, resume, quit");
                    break;
            }
        }

        // ---------------------------------------------------------------- the platform's part

        /// <summary>What a renderer does when an element gets one: the page can now show alerts,
        /// and a web view reports that it has navigated and answers how tall its content is.</summary>
        void Conectar(Element elemento)
        {
            if (!conectados.Add(elemento)) return;
            if (elemento is VisualElement visual && PlataformaActiva?.CanWrite == true)
                PlataformaActiva.SetValue(visual, true);
            if (elemento is WebView web)
            {
                // The script is ignored: any script gets back the estimated content height as
                // invariant text, unlike a real WebView, which runs the script in the page.
                web.EvaluateJavaScriptRequested += script => Task.FromResult(AlturaHtml(web).ToString(CultureInfo.InvariantCulture));
                web.PropertyChanged += (s, e) =>
                {
                    // Setting a non-null Source queues a successful Navigated at once, with no
                    // page loaded, where a real WebView reports only after loading.
                    if (e.PropertyName == WebView.SourceProperty.PropertyName && web.Source != null)
                        bucle.Encolar(() => ((IWebViewController)web).SendNavigated(
                            new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, "about:blank", WebNavigationResult.Success)));
                };
            }
        }

        static double AlturaHtml(WebView web)
        {
            string html = (web.Source as HtmlWebViewSource)?.Html ?? "";
            int bloques = Regex.Matches(html, @"<(p|li|h\d|br|div)\b", RegexOptions.IgnoreCase).Count;
            int letras = Regex.Replace(html, "<[^>]*>", "").Length;
            // A guess instead of a measurement: 20 per block tag plus 20 per 40 characters outside
            // tags. For example, two <p> tags and 100 letters give 20 * (2 + 3) = 100.
            return 20 * (bloques + Math.Ceiling(letras / 40.0));
        }

        /// <summary>The pages a person sees now: the top modal, else the main page, with the
        /// drawer's detail and the navigation's current page inside it.</summary>
        List<Page> Cadena()
        {
            var cadena = new List<Page>();
            var modales = app.MainPage?.Navigation.ModalStack;
            Page pagina = modales != null && modales.Count > 0 ? modales.Last() : app.MainPage;
            while (pagina != null)
            {
                cadena.Add(pagina);
                if (pagina is FlyoutPage flyout) { cadena.Add(flyout.Flyout); pagina = flyout.Detail; }
                else if (pagina is NavigationPage navegacion) pagina = navegacion.CurrentPage;
                else pagina = null;
            }
            return cadena;
        }

        Page Arriba() => Cadena().LastOrDefault();

        void ActualizarPaginas()
        {
            if (app.MainPage != null && app.MainPage != paginaDistribuida)
            {
                paginaDistribuida = app.MainPage;
                // The page is laid out once per new main page, at a fixed 360 by 640, and layout
                // errors are dropped. A phone's platform lays it out at the screen size whenever
                // that changes.
                try { app.MainPage.Layout(new Rectangle(0, 0, 360, 640)); } catch (Exception) { }
            }
            var ahora = Cadena();
            foreach (var pagina in ahora.Except(visibles))
                foreach (var e in new Element[] { pagina }.Concat(pagina.Descendants())) Conectar(e);
            foreach (var pagina in visibles.Except(ahora).Reverse()) ((IPageController)pagina).SendDisappearing();
            var anteriores = visibles;
            visibles = ahora;
            foreach (var pagina in ahora.Except(anteriores)) ((IPageController)pagina).SendAppearing();

            var arriba = ahora.LastOrDefault();
            if (arriba != ultimaArriba)
            {
                ultimaArriba = arriba;
                Escribir("== " + Titulo(arriba));
            }
        }

        void Atras()
        {
            var modales = app.MainPage.Navigation.ModalStack;
            if (modales.Count > 0)
            {
                if (!modales.Last().SendBackButtonPressed()) app.MainPage.Navigation.PopModalAsync();
            }
            else if (!app.MainPage.SendBackButtonPressed())
                Escribir("(atrás no hace nada más aquí: el teléfono saldría de la aplicación)");
        }

        static IEnumerable<string> Botones(AlertArguments alerta) =>
            alerta.Accept != null ? new[] { alerta.Accept, alerta.Cancel } : new[] { alerta.Cancel };

        void Responder(int boton)
        {
            var alerta = alertas.FirstOrDefault();
            var botones = alerta == null ? null : Botones(alerta).ToList();
            if (alerta == null || boton < 1 || boton > botones.Count)
            {
                Escribir("(no hay ninguna alerta con ese botón)");
                return;
            }
            alertas.Remove(alerta);
            alerta.SetResult(alerta.Accept != null && boton == 1);
        }

        /// <summary>Waits until the page on top shows no running loading indicator, no async work of
        /// the app is pending and the queue is empty, or an alert waits for an answer; 15 s at most.</summary>
        void Esperar()
        {
            var limite = DateTime.UtcNow.AddSeconds(15);
            int quietas = 0;
            while (DateTime.UtcNow < limite)
            {
                bool quieta = bucle.Invocar(() => app == null || alertas.Count > 0
                    || (bucle.Operaciones == 0 && !Cargando(Arriba())));
                quietas = quieta && bucle.Pendientes == 0 ? quietas + 1 : 0;
                if (quietas >= 3) return;
                Thread.Sleep(15);
            }
            Escribir("(la página sigue cargando tras 15 s)");
        }

        static bool Cargando(Element raiz) =>
            raiz != null && Vistos(raiz).OfType<ActivityIndicator>().Any(a => a.IsRunning);

        // ---------------------------------------------------------------- finding and acting

        /// <summary>Visible elements under the root, in the order the page lays them out.</summary>
        static IEnumerable<Element> Vistos(Element raiz)
        {
            if (raiz is VisualElement visual && !visual.IsVisible) yield break;
            yield return raiz;
            IEnumerable<Element> hijos = ((IElementController)raiz).LogicalChildren;
            if (raiz is ListView lista && lista.Footer is Element pie) hijos = hijos.Append(pie);
            foreach (var hijo in hijos.Distinct())
                foreach (var e in Vistos(hijo))
                    yield return e;
        }

        /// <summary>x:Name of each element, read from the fields that the XAML build gives the pages.</summary>
        Dictionary<Element, string> Nombres()
        {
            var nombres = new Dictionary<Element, string>();
            var paginas = Cadena().Append(app.MainPage).Concat(app.MainPage.Navigation.ModalStack).Distinct();
            foreach (var pagina in paginas)
                foreach (var campo in pagina.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (campo.GetValue(pagina) is Element e && !nombres.ContainsKey(e))
                        nombres[e] = campo.Name;
            return nombres;
        }

        IEnumerable<Element> Candidatos()
        {
            var arriba = Arriba();
            var cajon = (app.MainPage as FlyoutPage)?.Flyout;
            var todos = Vistos(arriba);
            return cajon != null && cajon != arriba ? todos.Concat(Vistos(cajon)) : todos;
        }

        static string Texto(Element e) => e switch
        {
            Label l => l.Text,
            Button b => b.Text,
            Entry en => en.Placeholder,
            SearchBar s => s.Placeholder,
            _ => null
        };

        T Buscar<T>(string x) where T : Element
        {
            var nombres = Nombres();
            var hallado = Candidatos().OfType<T>().FirstOrDefault(e => (nombres.TryGetValue(e, out var n) && n == x) || Texto(e) == x);
            if (hallado == null) Escribir($"(no encuentro «{x}»)");
            return hallado;
        }

        void Tocar(string x)
        {
            var arriba = Arriba();
            var boton = arriba?.ToolbarItems.FirstOrDefault(t => t.Text == x || Archivo(t.IconImageSource) == x
                || System.IO.Path.GetFileNameWithoutExtension(Archivo(t.IconImageSource) ?? "") == x);
            if (boton != null)
            {
                ((IMenuItemController)boton).Activate();
                return;
            }
            foreach (var lista in Candidatos().OfType<ListView>())
            {
                int fila = Celdas(lista).FindIndex(c => Textos(c).Contains(x));
                if (fila >= 0)
                {
                    ((IListViewController)lista).NotifyRowTapped(fila, null);
                    return;
                }
            }
            var elemento = Buscar<Element>(x);
            if (elemento is Button b)
            {
                if (b.IsEnabled) ((IButtonController)b).SendClicked();
                return;
            }
            for (var e = elemento; e != null; e = e.Parent)
            {
                var toque = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (toque != null)
                {
                    toque.SendTapped((View)e);
                    return;
                }
            }
            if (elemento != null) Escribir($"(«{x}» no responde a un toque)");
        }

        void Teclear(string x, string texto)
        {
            var elemento = Buscar<Element>(x);
            switch (elemento)
            {
                case InputView entrada: entrada.Text = texto; break;
                case DatePicker fecha: fecha.Date = DateTime.ParseExact(texto, "dd/MM/yyyy", CultureInfo.InvariantCulture); break;
                case null: break;
                default: Escribir($"(«{x}» no admite texto)"); break;
            }
        }

        // ---------------------------------------------------------------- the text screen

        static string Titulo(Page p) => p == null ? "(sin página)" : $"{(string.IsNullOrEmpty(p.Title) ? "" : p.Title + " ")}[{p.GetType().Name}]";

        static string Archivo(ImageSource fuente) => fuente switch
        {
            FileImageSource f => f.File,
            UriImageSource u => u.Uri?.ToString(),
            null => null,
            _ => fuente.GetType().Name
        };

        /// <summary>Icon code points of the private use area are shown as their hex code.</summary>
        static string Legible(string texto) =>
            texto == null ? null : Regex.Replace(texto, "[\uE000-\uF8FF]", m => "<" + ((int)m.Value[0]).ToString("x4") + ">");

        static List<Cell> Celdas(ListView lista)
        {
            var plantillas = ((ITemplatedItemsView<Cell>)lista).TemplatedItems;
            var celdas = new List<Cell>();
            for (int i = 0; i < plantillas.Count; i++) celdas.Add(plantillas[i]);
            return celdas;
        }

        static List<string> Textos(Cell celda)
        {
            var vista = (celda as ViewCell)?.View;
            return vista == null ? new List<string>()
                : Vistos(vista).OfType<Label>().Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t)).ToList();
        }

        string Mostrar(Page pagina)
        {
            if (pagina == null) return "(sin página)";
            var nombres = Nombres();
            string Nombre(Element e) => nombres.TryGetValue(e, out var n) ? n : null;
            var lineas = new List<string> { "== " + Titulo(pagina) };
            foreach (var t in pagina.ToolbarItems)
                lineas.Add($"[barra: {t.Text ?? Archivo(t.IconImageSource)}]");

            foreach (var e in Vistos(pagina))
            {
                switch (e)
                {
                    case ActivityIndicator a when a.IsRunning: lineas.Add("(cargando…)"); break;
                    case Label l when !string.IsNullOrEmpty(l.Text): lineas.Add(Legible(l.Text)); break;
                    case Entry en: lineas.Add($"{Nombre(en) ?? en.Placeholder} = {en.Text}"); break;
                    case SearchBar s: lineas.Add($"{Nombre(s) ?? s.Placeholder} = {s.Text}"); break;
                    case Button b: lineas.Add($"[{b.Text}]"); break;
                    case Picker p:
                        var opciones = p.Items.Select((o, i) => $"{i}: {o}");
                        lineas.Add($"{Nombre(p)}: {(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "(nada)")}   (opciones {string.Join(" | ", opciones)})");
                        break;
                    case DatePicker d: lineas.Add($"{Nombre(d)}: {d.Date.ToString(d.Format ?? "dd/MM/yyyy", CultureInfo.InvariantCulture)}"); break;
                    case Stepper st: lineas.Add($"{Nombre(st)}: {st.Value}"); break;
                    case Image i when i.Source != null: lineas.Add($"(imagen {Archivo(i.Source)})"); break;
                    case WebView w: lineas.Add("(html) " + ((w.Source as HtmlWebViewSource)?.Html ?? (w.Source as UrlWebViewSource)?.Url)); break;
                    case ListView lista:
                        var celdas = Celdas(lista);
                        lineas.Add($"{Nombre(lista)}: {celdas.Count} filas");
                        for (int i = 0; i < celdas.Count; i++)
                        {
                            lineas.Add($"  {i + 1}. {string.Join(" | ", Textos(celdas[i]).Select(Legible))}");
                        }
                        break;
                }
            }
            return string.Join(Environment.NewLine, lineas);
        }

        void Escribir(string texto)
        {
            lock (salida) salida.AppendLine(texto);
        }

        string TomarSalida()
        {
            lock (salida)
            {
                var texto = salida.ToString();
                salida.Clear();
                return texto;
            }
        }
    }
}
