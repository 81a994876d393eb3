using DradeVo.App.Helpers;
using DradeVo.App.Views;
using Xunit;

namespace DradeVo.App.Tests
{
    public class SessionTests
    {
        // The resident logs in, picks one of his two residentials and sees the tabs his permissions allow.
        [Fact]
        public void ResidentLogsInAndSeesHisTabs()
        {
            using var s = new AppSession();
            s.Login(residencial: "Residencial Bosque Real");

            Assert.Contains("tabs: *Home* | Comunicados | Más | Perfil", s.Page);
            Assert.Equal("Residencial Bosque Real", Settings.NombreZona);
            Assert.False(string.IsNullOrEmpty(Settings.Token));
            Assert.Empty(s.Host.Errors);
        }

        // Log out from the profile tab; after the confirmation the app is back on WelcomeView.
        [Fact]
        public void LogOutFromProfileBringsBackTheLoginPage()
        {
            using var s = new AppSession();
            s.Login();
            s.Host.SwitchTab("Perfil");
            s.Host.TapListItem("sampleListView", 5);
            s.Host.Answer(s.Host.Dialog.Accept);

            Assert.IsType<WelcomeView>(s.Host.CurrentPage);
            Assert.Equal("", Settings.Token);
        }
    }
}
