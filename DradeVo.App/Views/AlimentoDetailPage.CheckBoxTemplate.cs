/*
 * Builds one list row for the alimento detail page: a two-column grid with a custom checkbox
 * showing the item's name and selected state, and a price label beside it. All values come from
 * bindings, so the returned ViewCell takes its data from whatever BindingContext the list assigns.
 */
using Xamarin.Forms;

namespace DradeVo.App.Views
{
    public partial class AlimentoDetailPage : ContentPage
    {
        #region FUNCIONES

        private object LoadDataTemplate()
        {
            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 5,
                Margin = new Thickness(5, 2, 15, 2)
            };
            // The star column takes all width the price does not need, so the price stays fully
            // visible and the checkbox text gets the rest.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            #region DECLARACION CONTROLES

            var checkBoxLabel = new Common.CustomCheckBox
            {
                Size = 40,
                TextFontSize = 13,
                CheckedColor = Color.Green
            };
            Grid.SetColumn(checkBoxLabel, 0);
            checkBoxLabel.SetBinding(Common.CustomCheckBox.TextProperty, new Binding("NombreDescripcion"));
            // A dynamic resource rather than a fixed color, so the text follows later changes to
            // the "BaseTextColor" resource.
            checkBoxLabel.SetDynamicResource(Common.CustomCheckBox.TextColorProperty, "BaseTextColor");
            checkBoxLabel.SetBinding(Common.CustomCheckBox.CheckedProperty, new Binding("Selected"));
            checkBoxLabel.Clicked += CustomCheckBox_OnClicked;
            // The row's IdDetalleComplemento is stored in the checkbox's ClassId, so the click
            // handler can read it from the sender.
            checkBoxLabel.SetBinding(ClassIdProperty, new Binding("IdDetalleComplemento"));

            var txtPrice = new Label
            {
                FontSize = 12
            };
            Grid.SetColumn(txtPrice, 1);

            txtPrice.SetBinding(Label.TextProperty, new Binding("Precio"));
            txtPrice.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");

            #endregion
            txtPrice.VerticalOptions = LayoutOptions.FillAndExpand;
            txtPrice.VerticalTextAlignment = TextAlignment.Center;

            txtPrice.Opacity = 0.9;
            grid.Children.Add(checkBoxLabel);
            grid.Children.Add(txtPrice);
            // Each call creates new controls and a new cell.
            return new ViewCell { View = grid };

        }
        #endregion
    }
}
