// Stands in for the Android head (MainActivity): starts the API stand-in and the platform stand-in, creates
// and starts the app, then shows the current page as text and reads commands from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Plugin.Geolocator;
using Plugin.Media;
using Push;
using ZXing.Net.Mobile.Forms;

namespace DradeVo.Host
{
    /// <summary>
    /// Runs the app from standard input. Main takes the API address from DRADEVO_API, or else
    /// starts a local server on port 0 so that the system picks a free port, and reads the bound
    /// address back from server.Urls. It then points every app setting at that address, presets
    /// photo, QR image and GPS position from the environment, and starts the app. After that it
    /// reads one command per line until end of input, a quit command or host.QuitRequested. Execute
    /// prints the page again after each command, except help, quit, photo, scan, position and
    /// unknown commands, which return before that.
    /// </summary>
    public static class Program
    {
        const string Help = @"commands:
  show                              the current page (and open dialogs)
  tap <text|name>                   a button, toolbar item, switch or tappable view
  type <name> <text>                into an entry/editor/search bar (x:Name or placeholder)
  choose <picker> <item|index>      in a picker (x:Name or title)
  date [<name>] <dd/MM/yyyy>        a date picker
  time <name> <HH:mm>               a time picker
  item <n> [list]                   tap the n-th list item (of the list named, or numbered 0,1..)
  action <n> <text>                 the n-th list item's context action (long press) with that text
  scroll [list] [up]                scroll a list to its last row (up: its first): the row appears, paging loads on
  <x>#<n>, #<n>                     in tap/type/choose/date/time: the n-th (from 0, in page order) control named x, of
                                    type x (switch, entry, editor ...) or showing x (tap also takes <x> <n>), or of all
                                    the command acts on; e.g. tap SwOcupado 3, tap switch#1, type Nombre#1 Ana, type #0 nota
  tab <text>                        switch tab
  menu                              open the side menu
  back                              the back button
  answer [<button|choice|text>]     the open dialog (nothing: Cancel)
  photo <path>                      the photo the camera/gallery returns
  position <lat> <lon>              the position the GPS answers
  scan <path>                       the image the QR scanner sees
  push <title>|<message>|<k=v;...>  a push notification arrives while the app is open
                                    (data keys: PageToOpen, Parameters (JSON), IdNotificacion, IdNotificacionHistorial)
  open-push <title>|<message>|<k=v;...>   the user opens one while the app runs
  start-push <title>|<message>|<k=v;...>  the user opens one that starts the app (a new start, same settings;
                                    handed over once the tabs show)
  sleep | resume                    the app goes to the background / comes back
  help | quit";

        public static async Task<int> Main(string[] args)
        {
            WebApplication server = null;
            string api = Environment.GetEnvironmentVariable("DRADEVO_API");
            if (string.IsNullOrEmpty(api))
            {
                server = await DradeVo.Api.ApiServer.StartAsync("http://127.0.0.1:0", Environment.GetEnvironmentVariable("DRADEVO_SEED"));
                api = server.Urls.First();
            }
            FormsHost.PointAt(api);
            Console.WriteLine("API: " + api);

            CrossMedia.HostPhotoPath = Environment.GetEnvironmentVariable("DRADEVO_PHOTO");
            ZXingScannerPage.HostImagePath = Environment.GetEnvironmentVariable("DRADEVO_QR");
            if (double.TryParse(Environment.GetEnvironmentVariable("DRADEVO_LAT"), NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)) CrossGeolocator.HostLatitude = lat;
            if (double.TryParse(Environment.GetEnvironmentVariable("DRADEVO_LON"), NumberStyles.Float, CultureInfo.InvariantCulture, out var lon)) CrossGeolocator.HostLongitude = lon;
            // DRADEVO_LANG is read by the Plugin.Multilingual stand-in itself (CrossMultilingual.Current.DeviceCultureInfo).

            var host = FormsHost.Init();
            host.Start(() => new DradeVo.App.App());
            Console.WriteLine(host.Show());

            bool echo = Console.IsInputRedirected;
            string line;
            while (!host.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (echo) Console.WriteLine("> " + line);
                int errors = host.Errors.Count;
                try
                {
                    if (!Execute(host, line)) break;
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
                if (host.Errors.Count > errors) Console.WriteLine($"({host.Errors.Count - errors} app error(s) above)");
            }
            if (server != null) await server.StopAsync();
            return 0;
        }

        static bool Execute(FormsHost host, string line)
        {
            int space = line.IndexOf(' ');
            string cmd = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            string First() => rest.Split(' ')[0];
            string AfterFirst() => rest.IndexOf(' ') < 0 ? "" : rest.Substring(rest.IndexOf(' ') + 1).Trim();
            switch (cmd)
            {
                case "help": Console.WriteLine(Help); return true;
                case "quit": case "exit": return false;
                case "show": break;
                case "tap": host.Tap(rest); break;
                case "type": host.Type(First(), AfterFirst()); break;
                case "choose": host.Choose(First(), AfterFirst()); break;
                case "date":
                    {
                        var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        var date = DateTime.ParseExact(parts.Last(), "dd/MM/yyyy", CultureInfo.InvariantCulture);
                        host.SetDate(parts.Length > 1 ? parts[0] : null, date);
                        break;
                    }
                case "time": host.SetTime(First(), TimeSpan.ParseExact(AfterFirst(), @"hh\:mm", CultureInfo.InvariantCulture)); break;
                case "item":
                    {
                        var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        host.TapListItem(parts.Length > 1 ? parts[1] : null, int.Parse(parts[0]));
                        break;
                    }
                case "action": host.ContextAction(null, int.Parse(First()), AfterFirst()); break;
                case "scroll":
                    {
                        var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
                        bool up = parts.Remove("up");
                        host.Scroll(parts.FirstOrDefault(), up);
                        break;
                    }
                case "tab": host.SwitchTab(rest); break;
                case "menu": host.OpenMenu(); break;
                case "back": if (!host.Back()) Console.WriteLine("(back: the app would close)"); break;
                case "answer": host.Answer(rest.Length == 0 ? null : rest); break;
                case "photo": CrossMedia.HostPhotoPath = rest; Console.WriteLine("photo: " + rest); return true;
                case "scan": ZXingScannerPage.HostImagePath = rest; Console.WriteLine("scan: " + rest); return true;
                case "position":
                    {
                        var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        CrossGeolocator.HostLatitude = double.Parse(parts[0], CultureInfo.InvariantCulture);
                        CrossGeolocator.HostLongitude = double.Parse(parts[1], CultureInfo.InvariantCulture);
                        Console.WriteLine($"position: {CrossGeolocator.HostLatitude} {CrossGeolocator.HostLongitude}");
                        return true;
                    }
                case "push":
                    {
                        host.PushReceived(PushArgs(rest));
                        break;
                    }
                case "open-push":
                    {
                        host.PushOpened(PushArgs(rest));
                        break;
                    }
                case "start-push":
                    {
                        host.PushStartsApp(() => new DradeVo.App.App(), PushArgs(rest));
                        break;
                    }
                case "sleep": host.Sleep(); break;
                case "resume": host.Resume(); break;
                default: Console.WriteLine("unknown command; type help"); return true;
            }
            Console.WriteLine(host.Show());
            return true;
        }

        /// <summary>"title|message|k=v;k=v" as the push plugin's arguments.</summary>
        static PushNotificationEventArgs PushArgs(string text)
        {
            var parts = text.Split('|');
            var e = new PushNotificationEventArgs
            {
                Title = parts.ElementAtOrDefault(0)?.Trim(),
                Message = parts.ElementAtOrDefault(1)?.Trim()
            };
            foreach (var pair in (parts.ElementAtOrDefault(2) ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) e.Data[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
            }
            if (e.Data.TryGetValue("IdNotificacionHistorial", out var id)) e.IdNotificacionHistorial = id?.ToString();
            return e;
        }
    }
}
