using System.Globalization;
using Xamarin.Forms;

namespace TravelApp.Layout
{
    /// <summary>
    /// A WebView that, once it has navigated, takes the height of its content.
    /// </summary>
    public class ExtendedWebView : WebView
    {
        public ExtendedWebView()
        {
            Navigated += async (sender, e) =>
            {
                var altura = await EvaluateJavaScriptAsync("document.body.scrollHeight");
                if (double.TryParse(altura, NumberStyles.Float, CultureInfo.InvariantCulture, out double valor))
                    HeightRequest = valor;
            };
        }
    }
}
