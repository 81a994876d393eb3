/*
 * Each loader's LoadDataTemplate is the factory a DataTemplate calls per cell. Two loaders
 * delegate to page methods, and SinImagenLoader builds a new ComunicadoItemTemplate every time.
 * The root and parentValues fields are filled in around the template's creation.
 */
using Xamarin.Forms;

namespace DradeVo.App.Views
{
    // The named elements and template loaders that ComunicadosPage.InitializeComponent.cs uses.
    public partial class ComunicadosPage
    {
        /// <summary>
        /// Once InitializeComponent has run, this field refers to the page itself.
        /// </summary>
        private ContentPage ComunicadosContent;
        private Image ImagenLogo;
        private Label LabelNombre;
        private ListView comunicadosListView;

        private sealed class ConImagenLoader
        {
            public ComunicadosPage root;
            public object[] parentValues;
            public object LoadDataTemplate() => root.CreateComunicadoCell();
        }

        private sealed class SinImagenLoader
        {
            public ComunicadosPage root;
            public object[] parentValues;
            public object LoadDataTemplate() => new ComunicadoItemTemplate(root).LoadDataTemplate();
        }

        private sealed class CgbLoader
        {
            public ComunicadosPage root;
            public object[] parentValues;
            public object LoadDataTemplate() => root.LoadComunicadoCell();
        }
    }
}
