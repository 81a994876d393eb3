// Stand-in for the HyperLinkLabel plugin (assembly HyperLink.FormsPlugin.Abstractions, not served): a label
// whose web addresses, e-mail addresses and phone numbers open when tapped.
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace HyperLink.FormsPlugin.Abstractions
{
    public class HyperLinkControl : Label
    {
        static readonly Regex web = new Regex(@"\b(?:https?://|www\.)[^\s<>""]+", RegexOptions.IgnoreCase);
        static readonly Regex correo = new Regex(@"\b[\w.+-]+@[\w-]+(?:\.[\w-]+)+\b");
        static readonly Regex telefono = new Regex(@"\+?\d[\d\s().-]{6,}\d");

        public HyperLinkControl()
        {
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(AbrirEnlace) });
        }

#pragma warning disable CS0618 // Device.OpenUri: the app itself opens links the same way
        // Opens the first link found in the text, as the platform's link detection would.
        void AbrirEnlace()
        {
            var texto = Text ?? string.Empty;
            Match m;
            if ((m = web.Match(texto)).Success)
            {
                var url = m.Value.TrimEnd('.', ',', ';', ':', ')');
                Device.OpenUri(new Uri(url.StartsWith("www.", StringComparison.OrdinalIgnoreCase) ? "http://" + url : url));
            }
            else if ((m = correo.Match(texto)).Success)
                Device.OpenUri(new Uri("mailto:" + m.Value));
            else if ((m = telefono.Match(texto)).Success)
                Device.OpenUri(new Uri("tel:" + Regex.Replace(m.Value, @"[^\d+]", "")));
        }
#pragma warning restore CS0618
    }
}
