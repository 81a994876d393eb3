/*
 * Navigation bar view whose hamburger tap opens the side menu by setting IsPresented on the
 * application's main page, treated as a MasterDetailPage.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App
{
    public partial class CustomNavBar : ContentView
    {
        public CustomNavBar()
        {
            InitializeComponent();
        }

        public void OnHamburgerIconTapped(object sender, EventArgs e)
        {
            (Application.Current.MainPage as MasterDetailPage).IsPresented = true;
        }
        
        public async void OnCogIconTapped(object sender, EventArgs e)
        {

        }
    }
}
