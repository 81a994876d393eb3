using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DradeVo.App.ViewModel
{
    /// <summary>An entry of the side menu (SamplesDefinition) and how it opens its page.</summary>
    public class Sample
    {
        public Sample(string name, Type type, string thumbnail = "", string icon = "", bool popToRoot = false, bool addToPreviousPage = false, bool customNavigation = false, Action<INavigation> rootPageCustomNavigation = null)
        {
            Name = name;
            PageType = type;
            Thumbnail = thumbnail;
            Icon = icon;
            PopToRoot = popToRoot;
            AddToPreviousPage = addToPreviousPage;
            CustomNavigation = customNavigation;
            RootPageCustomNavigation = rootPageCustomNavigation;
        }

        public string Name { get; set; }

        public Type PageType { get; set; }

        public string Thumbnail { get; set; }

        public string Icon { get; set; }

        public bool PopToRoot { get; set; }

        public bool AddToPreviousPage { get; set; }

        public bool CustomNavigation { get; set; }

        public Action<INavigation> RootPageCustomNavigation { get; set; }

        /// <summary>
        /// Opens the entry's page on the given navigation (the menu's navigation shows it in the
        /// detail), or hands over to the entry's own navigation when it has one.
        /// </summary>
        public async Task NavigateToSample(INavigation navigation)
        {
            if (CustomNavigation && RootPageCustomNavigation != null)
            {
                RootPageCustomNavigation(navigation);
                return;
            }

            if (PageType == null)
                return;

            var page = (Page)Activator.CreateInstance(PageType);
            await navigation.PushAsync(page);
        }
    }
}
