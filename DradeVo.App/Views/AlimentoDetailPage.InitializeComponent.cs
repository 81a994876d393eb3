/*
 * Builds the page in code: a 44-unit navigation bar, a grouped item list bound to Complementos,
 * and add-or-update cart buttons switched by IsUpdate.
 */
using System;
using DradeVo.App.Controls;
using DradeVo.App.Converters;
using DradeVo.App.Helpers;
using DradeVo.App.Services;
using DradeVo.App.Views.Common;
using FFImageLoading.Forms;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace DradeVo.App.Views
{
    public partial class AlimentoDetailPage : ContentPage
    { 
        private AlimentoDetailPage Root;
        private ListView LvComplementos;
        private RoundedTwoLabelButton BtnCarrito;

        private void InitializeComponent()
        {
            Root = this;

            var invertBoolConverter = new NegateBooleanConverter();
            var bodyRadioButtonTemplate = new DataTemplate(LoadBodyRadioButtonTemplate);
            var bodyCheckBoxTemplate = new DataTemplate(LoadBodyCheckBoxTemplate);
            var headerTemplate = new DataTemplate(LoadHeaderTemplate);
            var footerTemplate = new DataTemplate(LoadFooterTemplate);
            var alimentoTemplateSelector = new AlimentoTemplateSelector
            {
                Header = headerTemplate,
                BodyRadio = bodyRadioButtonTemplate,
                BocyCheck = bodyCheckBoxTemplate,
                Footter = footerTemplate
            };
            var vacioTemplate = new DataTemplate(LoadVacioTemplate);
            var conDatosTemplate = new DataTemplate(LoadConDatosTemplate);
            var complementosGroupHeaderTemplateSelector = new ComplementosGroupHeaderTemplateSelector
            {
                Vacio = vacioTemplate,
                ConDatos = conDatosTemplate
            };

            Resources = new ResourceDictionary
            {
                { "InvertBoolConverter", invertBoolConverter },
                { "BodyRadioButtonTemplate", bodyRadioButtonTemplate },
                { "BodyCheckBoxTemplate", bodyCheckBoxTemplate },
                { "HeaderTemplate", headerTemplate },
                { "FooterTemplate", footerTemplate },
                { "AlimentoTemplateSelector", alimentoTemplateSelector },
                { "VacioTemplate", vacioTemplate },
                { "ConDatosTemplate", conDatosTemplate },
                { "ComplementosGroupHeaderTemplateSelector", complementosGroupHeaderTemplateSelector }
            };

            BackgroundColor = (Color)Application.Current.Resources["BasePageColor"];

            var grid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Fill
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(44) });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var navigation = new MainLabelNavigation
            {
                HeightRequest = 44,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetRow(navigation, 0);
            navigation.SetValue(MainLabelNavigation.LabelTextProperty, "");
            navigation.SetValue(MainLabelNavigation.IsVisibleMenuProperty, false);
            navigation.SetDynamicResource(VisualElement.BackgroundColorProperty, "BorderTextColor");
            grid.Children.Add(navigation);

            var listContainer = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };
            Grid.SetRow(listContainer, 1);

            LvComplementos = new ListView(ListViewCachingStrategy.RetainElement)
            {
                SeparatorVisibility = SeparatorVisibility.Default,
                HasUnevenRows = true,
                IsGroupingEnabled = true,
                IsPullToRefreshEnabled = false,
                GroupDisplayBinding = new Binding("Titulo"),
                ItemTemplate = alimentoTemplateSelector,
                GroupHeaderTemplate = complementosGroupHeaderTemplateSelector
            };
            LvComplementos.SetDynamicResource(ListView.SeparatorColorProperty, "ListViewSeparatorColor");
            LvComplementos.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("Complementos"));
            LvComplementos.ItemTapped += LvComplementos_OnItemTapped;
            listContainer.Children.Add(LvComplementos);
            grid.Children.Add(listContainer);

            var buttonsContainer = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(buttonsContainer, 2);

            BtnCarrito = new RoundedTwoLabelButton();
            BtnCarrito.SetValue(RoundedTwoLabelButton.SecondTextProperty, "");
            BtnCarrito.Text = (string)new TranslateExtension { Text = "Agregar1Carrito" }.ProvideValue(null);
            BtnCarrito.SetDynamicResource(RoundedTwoLabelButton.BackgroundColorProperty, "BorderTextColor");
            BtnCarrito.SetValue(RoundedTwoLabelButton.TextColorProperty, Color.White);
            BtnCarrito.SetValue(RoundedTwoLabelButton.FontSizeProperty, 18d);
            BtnCarrito.Clicked += BtnCarrito_OnClicked;
            BtnCarrito.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsUpdate", converter: invertBoolConverter));
            buttonsContainer.Children.Add(BtnCarrito);

            var btnActualizar = new RoundedButton
            {
                Text = (string)new TranslateExtension { Text = "ActualizarCarrito" }.ProvideValue(null)
            };
            btnActualizar.SetDynamicResource(VisualElement.StyleProperty, "SecodaryRoundedButtonStyle");
            btnActualizar.SetValue(RoundedButton.FontSizeProperty, 18d);
            btnActualizar.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsUpdate"));
            btnActualizar.Clicked += BtnCarrito_OnClicked;
            buttonsContainer.Children.Add(btnActualizar);
            grid.Children.Add(buttonsContainer);

            var activityIndicator = new CustomActivityIndicator
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(activityIndicator, 1);
            activityIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));
            grid.Children.Add(activityIndicator);

            Content = grid;
        }
    }
}
