/*
 * Sets up the complement list for the current screen after InitializeComponent has created
 * LvComplementos. On one exact pixel size, each row becomes a two-column grid with the option's
 * radio button and its price. On every other size the existing template stays and only the row
 * height is fixed. In both layouts a click goes to CustomRadioButton_OnClicked in the page's other
 * part, so selection and pricing logic is shared.
 */
using System;
using DradeVo.App.Entities;
using DradeVo.App.ViewModel;
using DradeVo.App.Views.Common;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DradeVo.App.Views
{
    public partial class AlimentoDetailPage : ContentPage
    {
        public AlimentoDetailPage()
        {
            // Must come first: LvComplementos is created here, and every line below dereferences
            // it.
            InitializeComponent();

            var size = DependencyService.Get<DeviceSize>();
            // Both values must match exactly, so the same screen rotated to 1024 by 768 keeps the
            // default rows.
            if (size.WidthPixels == 768 && size.HeightPixels == 1024)
            {
                // The factory runs each time the list creates a cell, so every row gets its own
                // controls and its own Clicked subscription.
                LvComplementos.ItemTemplate = new DataTemplate(() =>
                {
                    // A star-width column for the option and an Auto-width column for the price
                    // keep the price at the right edge, while the option text takes the remaining
                    // width.
                    var grid = new Grid
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        ColumnSpacing = 5,
                        Margin = new Thickness(5, 2, 15, 2),
                        ColumnDefinitions =
                        {
                            new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                            new ColumnDefinition {Width = GridLength.Auto}
                        }
                    };

                    var checkBox = new CustomRadioButton
                    {
                        Text = "Name",
                        Size = 40,
                        TextFontSize = 13,
                        CheckedColor = Color.Green
                    };
                    checkBox.SetBinding(CustomRadioButton.TextProperty, "NombreDescripcion");
                    checkBox.SetDynamicResource(CustomRadioButton.TextColorProperty, "BaseTextColor");
                    checkBox.SetBinding(CustomRadioButton.CheckedProperty, "Selected");
                    checkBox.Clicked += CustomRadioButton_OnClicked;
                    checkBox.SetBinding(ClassIdProperty, "IdDetalleComplemento");
                    Grid.SetColumn(checkBox, 0);
                    grid.Children.Add(checkBox);

                    var labelAdd = new Label
                    {
                        FontSize = 12,
                        Opacity = .9,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        VerticalTextAlignment = TextAlignment.Center
                    };
                    labelAdd.SetBinding(Label.TextProperty, "Precio");
                    labelAdd.SetDynamicResource(Label.TextColorProperty, "BaseTextColor");
                    Grid.SetColumn(labelAdd, 1);
                    grid.Children.Add(labelAdd);

                    return new ViewCell { View = grid };
                });
            }
            else
            {
                LvComplementos.RowHeight = 35;
            }

            LvComplementos.ItemSelected += OnItemSelected;
        }

        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

    }
}
