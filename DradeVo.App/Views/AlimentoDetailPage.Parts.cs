/*
 * Three of these loaders call CreateContent on what a builder returns, two return a builder's
 * result directly, and the radio-button loader builds its cell inline.
 */
using Xamarin.Forms;

namespace DradeVo.App.Views
{
    // The template loaders that AlimentoDetailPage.InitializeComponent.cs names, each handing on to the piece that builds it.
    public partial class AlimentoDetailPage
    {
        private object LoadHeaderTemplate() => CreateAlimentoTemplate().CreateContent();

        private object LoadBodyCheckBoxTemplate() => LoadDataTemplate();

        private object LoadFooterTemplate() => CreateCarritoItemTemplate().CreateContent();

        private object LoadVacioTemplate() => CreateOcultoItemTemplate().CreateContent();

        private object LoadConDatosTemplate() => CreateAlimentoCell();

        /// <summary>
        /// Builds a row for a single-choice option. The radio button takes its text, checked state
        /// and ClassId from the bound item. Its Clicked event goes to CustomRadioButton_OnClicked,
        /// which recomputes the cart total.
        /// </summary>
        private object LoadBodyRadioButtonTemplate()
        {
            var radio = new CustomRadioButton { Size = 40, TextFontSize = 13, CheckedColor = Color.Green, Margin = new Thickness(5, 2, 15, 2) };
            radio.SetBinding(CustomRadioButton.TextProperty, "NombreDescripcion");
            radio.SetDynamicResource(CustomRadioButton.TextColorProperty, "BaseTextColor");
            radio.SetBinding(CustomRadioButton.CheckedProperty, "Selected");
            radio.SetBinding(ClassIdProperty, "IdDetalleComplemento");
            radio.Clicked += CustomRadioButton_OnClicked;
            return new ViewCell { View = radio };
        }
    }
}
