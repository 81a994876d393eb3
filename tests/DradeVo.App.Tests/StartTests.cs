using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DradeVo.App.Helpers;
using DradeVo.App.Views;
using Xamarin.Forms;
using Xunit;
using Xunit.Abstractions;

namespace DradeVo.App.Tests
{
    public class StartTests
    {
        readonly ITestOutputHelper _out;
        public StartTests(ITestOutputHelper output) { _out = output; }

        /// <summary>Closes dialogs, modal pages and pushed pages until the tab page shows again.</summary>
        static void BackToTabs(AppSession s)
        {
            for (int i = 0; i < 5 && s.Host.Dialog != null; i++) s.Host.Answer(null);
            s.Host.Run(async () =>
            {
                var app = Application.Current;
                while (app.MainPage.Navigation.ModalStack.Count > 0) await app.MainPage.Navigation.PopModalAsync(false);
                var root = (MasterDetailPage)app.MainPage;
                root.IsPresented = false;
                await root.Detail.Navigation.PopToRootAsync(false);
            });
            for (int i = 0; i < 5 && s.Host.Dialog != null; i++) s.Host.Answer(null);
        }

        static IEnumerable<string> Tiles(string page) =>
            Regex.Matches(page, @"^tap (Grid\w+):", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();

        static int Items(string page, string list) =>
            int.Parse(Regex.Match(page, "list " + list + @": (\d+) items").Groups[1].Value);

        // Every page the tabs, the home tiles, the Más entries, the profile list and the side menu open,
        // as the resident, the guard and the restaurant user: none throws.
        [Theory]
        [InlineData("residente@demo.example", "Demo1234")]
        [InlineData("guardia@demo.example", "Guardia123")]
        [InlineData("restaurante@demo.example", "Resta123")]
        public void EveryEntryOpensWithoutErrors(string user, string password)
        {
            using var s = new AppSession();
            s.Host.Quiet = TimeSpan.FromMilliseconds(60);
            s.Login(user, password);
            var report = new List<string>();
            void Check(string what)
            {
                lock (s.Host.Errors)
                {
                    foreach (var e in s.Host.Errors) report.Add($"{what}: {e.GetType().Name}: {e.Message} {e.StackTrace?.Split('\n').FirstOrDefault()}");
                    s.Host.Errors.Clear();
                }
            }
            Check("login");
            var tabs = ((MultiPage<Page>)((NavigationPage)((MasterDetailPage)s.Host.App.MainPage).Detail).CurrentPage).Children.Select(c => c.Title).ToList();
            foreach (var tab in tabs)
            {
                s.Host.SwitchTab(tab);
                Check("tab " + tab);
                var page = s.Page;
                foreach (var tile in Tiles(page))
                {
                    s.Host.Tap(tile);
                    _out.WriteLine($"{tab}/{tile} -> {s.Host.CurrentPage?.GetType().Name} {s.Host.Dialog}");
                    Check($"{tab}/{tile}");
                    BackToTabs(s);
                }
                if (page.Contains("list sampleListView"))
                    for (int i = 0; i < Items(page, "sampleListView") - 1; i++)
                    {
                        s.Host.TapListItem("sampleListView", i);
                        _out.WriteLine($"{tab}/item {i} -> {s.Host.CurrentPage?.GetType().Name} {s.Host.Dialog}");
                        Check($"{tab}/item {i}");
                        BackToTabs(s);
                    }
            }
            s.Host.OpenMenu();
            int menu = Items(s.Page, "sampleListView");
            _out.WriteLine(s.Page);
            BackToTabs(s);
            for (int i = 0; i < menu - 1; i++)
            {
                s.Host.OpenMenu();
                s.Host.TapListItem("sampleListView", i);
                _out.WriteLine($"menu/item {i} -> {s.Host.CurrentPage?.GetType().Name} {s.Host.Dialog}");
                Check($"menu/item {i}");
                BackToTabs(s);
            }
            foreach (var r in report) _out.WriteLine(r);
            Assert.Empty(report);
        }
    }
}
