using System;
using System.IO;
using System.Linq;
using DradeVo.Api;
using DradeVo.Host;
using Microsoft.AspNetCore.Builder;
using Plugin.Settings;
using Xunit;

// The platform stand-in is static (Device.PlatformServices, Application.Current): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DradeVo.App.Tests
{
    /// <summary>
    /// A fresh API stand-in on a loopback port, fresh settings, and the app started on the host's platform,
    /// as `dotnet run --project stubs/DradeVo.Host` starts it.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public const string Residente = "residente@demo.example", ResidentePassword = "Demo1234";

        readonly WebApplication _server;
        public FormsHost Host { get; }
        public string Api { get; }

        public AppSession(bool start = true)
        {
            _server = ApiServer.StartAsync("http://127.0.0.1:0", null).GetAwaiter().GetResult();
            Api = _server.Urls.First();
            Host = FormsHost.Init();
            Host.Log = TextWriter.Null;
            CrossSettings.FilePath = Path.Combine(Path.GetTempPath(), "dradevo-test-" + Guid.NewGuid().ToString("N") + ".json");
            FormsHost.PointAt(Api);
            lock (Host.Errors) Host.Errors.Clear();
            Host.OpenedUris.Clear();
            Host.Shared.Clear();
            if (start)
                Start();
        }

        /// <summary>Starts the app again (a restart keeps the settings file).</summary>
        public void Start() => Host.Start(() => new App());

        /// <summary>Types the credentials on WelcomeView and picks the residential when asked.</summary>
        public void Login(string user = Residente, string password = ResidentePassword, string residencial = "Residencial Los Olivos")
        {
            Host.Type("EntryLogin", user);
            Host.Type("EntryPassword", password);
            Host.Tap("INGRESAR");
            if (Host.Dialog?.Kind == "actionsheet")
                Host.Answer(residencial);
        }

        public string Page => Host.Describe();

        /// <summary>The API stand-in's store, to see what a job kept on the server.</summary>
        public Store Store => (Store)((IApplicationBuilder)_server).Properties[nameof(Store)];

        public void Dispose()
        {
            // Connections the app keeps alive would hold a graceful stop for its whole timeout.
            _server.StopAsync(new System.Threading.CancellationToken(true)).GetAwaiter().GetResult();
            if (File.Exists(CrossSettings.FilePath))
                File.Delete(CrossSettings.FilePath);
        }
    }
}
