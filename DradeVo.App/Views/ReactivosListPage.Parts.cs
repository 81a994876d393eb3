/*
 * Builds the page's views in code and gives the header template a reference to the page, whose
 * resources and tap handlers it uses.
 */
using DradeVo.App.Helpers;
using DradeVo.App.Views.Common;
using Xamarin.Forms;

namespace DradeVo.App.Views
{
    // The page layout: the question header of ReactivosListPage.HeaderTemplate.cs, the answers with the item template of
    // ReactivosListPage.ItemTemplate.cs, and the button that sends the vote.
    public partial class ReactivosListPage
    {
        /// <summary>
        /// Runs from the constructor, so the header is built only once.
        /// </summary>
        private void InitializeComponent()
        {
            var list = new ListView(ListViewCachingStrategy.RetainElement)
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                Header = new ReactivoHeaderTemplate(this).LoadDataTemplate(),
                ItemTemplate = ReactivoItemTemplate
            };
            list.SetBinding(ListView.ItemsSourceProperty, "ReactivosP");
            list.ItemTapped += LvPreguntaElements_OnItemTapped;

            var contestar = new Button { Text = (string)new TranslateExtension { Text = "Contestar" }.ProvideValue(null), Margin = new Thickness(10) };
            contestar.SetBinding(Button.CommandProperty, "AccionCommand");

            var loading = new ActivityIndicator { IsRunning = true };
            loading.SetBinding(IsVisibleProperty, "IsLoading");

            Content = new StackLayout { Children = { new MainLabelNavigation { LabelText = Title }, list, contestar, loading } };
        }

        private sealed partial class ReactivoHeaderTemplate
        {
            private readonly ReactivosListPage root;

            public ReactivoHeaderTemplate(ReactivosListPage root)
            {
                this.root = root;
            }
        }
    }
}
