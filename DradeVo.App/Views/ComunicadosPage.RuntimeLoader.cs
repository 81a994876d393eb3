/*
 * Builds the page at run time by parsing its XAML markup, then binds four named elements from that
 * markup to members of the page.
 */
using System.Runtime.CompilerServices;

namespace DradeVo.App.Views {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class ComunicadosPage : Xamarin.Forms.ContentPage {
        private void __InitComponentRuntime() {
            // The named elements only exist after the markup is loaded, so this call has to come
            // before the lookups below.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ComunicadosPage));
            ComunicadosContent = this.FindByName<Xamarin.Forms.ContentPage>("ComunicadosContent");
            ImagenLogo = this.FindByName<Xamarin.Forms.Image>("ImagenLogo");
            LabelNombre = this.FindByName<Xamarin.Forms.Label>("LabelNombre");
            comunicadosListView = this.FindByName<Xamarin.Forms.ListView>("comunicadosListView");
        }
    }
}
