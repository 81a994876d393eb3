using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using DradeVo.App.Helpers;
using DradeVo.App.Views;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace DradeVo.App.Tests
{
    /// <summary>Log in and log out, and every page the tabs, tiles and lists open.</summary>
    public class StartTests
    {
        // An empty user name is refused before anything is sent.
        [Fact]
        public void EmptyUserNameShowsItsAlert()
        {
            using var s = new AppSession();
            s.Host.Tap("INGRESAR");

            Assert.Equal("Debe ingresar el usuario.", s.Host.Dialog.Message);
            Assert.IsType<WelcomeView>(s.Host.CurrentPage);
        }

        // A wrong password shows the server's message and stays on the login page.
        [Fact]
        public void WrongPasswordShowsTheServersMessage()
        {
            using var s = new AppSession();
            s.Login(password: "Mala123");

            Assert.Equal("El usuario o la contraseña son incorrectos.", s.Host.Dialog.Message);
            Assert.IsType<WelcomeView>(s.Host.CurrentPage);
            Assert.Equal("", Settings.Token);
        }

        // Dismissing the residential choice stays on the login page, logged out.
        [Fact]
        public void DismissedResidentialChoiceStaysOnLogin()
        {
            using var s = new AppSession();
            s.Host.Type("EntryLogin", AppSession.Residente);
            s.Host.Type("EntryPassword", AppSession.ResidentePassword);
            s.Host.Tap("INGRESAR");
            Assert.Equal("actionsheet", s.Host.Dialog?.Kind);
            s.Host.Answer(null);

            Assert.IsType<WelcomeView>(s.Host.CurrentPage);
            Assert.Empty(s.Host.Errors);
            Assert.Equal("", Settings.Token);
        }

        // With "remember password" on, the next start logs in by itself.
        [Fact]
        public void RememberedPasswordLogsInOnTheNextStart()
        {
            using var s = new AppSession();
            s.Host.Tap("SwitchRecordar");
            s.Login("guardia@demo.example", "Guardia123");
            s.Start();

            Assert.IsType<PrincipalPage>(s.Host.CurrentPage);
            Assert.Empty(s.Host.Errors);
        }

        // The restaurant user sees only the SoftRestaurant tab and Perfil; the guard what his permissions allow.
        [Theory]
        [InlineData("restaurante@demo.example", "Resta123", "tabs: *Home* | Perfil", "SoftRestaurantMainPage")]
        [InlineData("guardia@demo.example", "Guardia123", "tabs: *Home* | Comunicados | Más | Perfil", "PrincipalPage")]
        public void EachUserSeesTheTabsHisRoleAllows(string user, string password, string tabs, string home)
        {
            using var s = new AppSession();
            s.Login(user, password);

            Assert.Contains(tabs, s.Page);
            Assert.Equal(home, s.Host.CurrentPage.GetType().Name);
            if (user.StartsWith("guardia"))
                Assert.Equal(new[] { "GridIncidentes", "GridEmergencia" }, Tiles(s.Page));
        }

        // Log out from the side menu; the server forgets the token.
        [Fact]
        public void LogOutFromTheSideMenuEndsTheSession()
        {
            using var s = new AppSession();
            s.Login();
            string token = Settings.Token;
            s.Host.OpenMenu();
            s.Host.TapListItem("sampleListView", 4);
            s.Host.Answer(s.Host.Dialog.Accept);

            Assert.IsType<WelcomeView>(s.Host.CurrentPage);
            Assert.Contains("entry EntryLogin: \"residente@demo.example\"", s.Page);
            Assert.Contains("entry EntryPassword: \"\" (password)", s.Page);   // "remember password" was off
            Assert.Equal("", Settings.Token);
            using var http = new HttpClient();
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            var answer = JObject.Parse(http.GetStringAsync(s.Api + "/api/UserApi").Result);
            Assert.True((bool)answer["error"]);
        }

        /// <summary>Closes dialogs, modal pages and pushed pages.</summary>
        static void Close(AppSession s)
        {
            for (int i = 0; i < 5 && s.Host.Dialog != null; i++) s.Host.Answer(null);
            s.Host.Run(async () =>
            {
                var root = (MasterDetailPage)Application.Current.MainPage;
                while (root.Navigation.ModalStack.Count > 0) await root.Navigation.PopModalAsync(false);
                root.IsPresented = false;
                await root.Detail.Navigation.PopToRootAsync(false);
            });
            for (int i = 0; i < 5 && s.Host.Dialog != null; i++) s.Host.Answer(null);
        }

        static List<string> Tiles(string page) =>
            Regex.Matches(page, @"^tap (Grid\w+):", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();

        static int Items(string page, string list) =>
            int.Parse(Regex.Match(page, "list " + list + @": (\d+) items").Groups[1].Value);

        // Every page the tabs, the home tiles, the Más entries, the profile list and the side menu open
        // (all but log out), as the resident, the guard and the restaurant user: none throws.
        [Theory]
        [InlineData("residente@demo.example", "Demo1234")]
        [InlineData("guardia@demo.example", "Guardia123")]
        [InlineData("restaurante@demo.example", "Resta123")]
        public void EveryEntryOpensWithoutErrors(string user, string password)
        {
            using var s = new AppSession();
            s.Host.Quiet = TimeSpan.FromMilliseconds(40);
            s.Login(user, password);
            void Open(string what, Action tap)
            {
                var before = s.Host.CurrentPage;
                tap();
                Assert.True(s.Host.Errors.Count == 0, what + ": " + string.Join("\n", s.Host.Errors));
                if (!what.EndsWith("GridEmergencia"))   // the emergency tile dials
                    Assert.NotSame(before, s.Host.CurrentPage);
                Close(s);
            }
            var tabs = Regex.Match(s.Page, "^tabs: (.*)$", RegexOptions.Multiline).Groups[1].Value.Replace("*", "").Split(" | ");
            foreach (var tab in tabs)
            {
                s.Host.SwitchTab(tab);
                var page = s.Page;
                foreach (var tile in Tiles(page))
                    Open(tab + "/" + tile, () => s.Host.Tap(tile));
                if (page.Contains("list sampleListView"))
                    for (int i = 0; i < Items(page, "sampleListView") - 1; i++)
                        Open(tab + "/" + i, () => s.Host.TapListItem("sampleListView", i));
            }
            s.Host.OpenMenu();
            int menu = Items(s.Page, "sampleListView");
            for (int i = 0; i < menu - 1; i++)
                Open("menu/" + i, () => { s.Host.OpenMenu(); s.Host.TapListItem("sampleListView", i); });

        }
    }
}
