// Stand-in for DLToolkit.Forms.Controls.FlowListView (not served): a ListView that lays its items out in
// FlowColumnCount columns per row, each column made from FlowColumnTemplate; tapping a column sets
// FlowLastTappedItem and raises FlowItemTapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowItemsSourceProperty =
            BindableProperty.Create(nameof(FlowItemsSource), typeof(IList), typeof(FlowListView), null,
                propertyChanged: (b, o, n) => ((FlowListView)b).CambioFuente((IList)o, (IList)n));

        public static readonly BindableProperty FlowColumnCountProperty =
            BindableProperty.Create(nameof(FlowColumnCount), typeof(int), typeof(FlowListView), 1,
                propertyChanged: (b, o, n) => ((FlowListView)b).ArmarFilas());

        public static readonly BindableProperty FlowColumnTemplateProperty =
            BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView), null,
                propertyChanged: (b, o, n) => ((FlowListView)b).ArmarFilas());

        public static readonly BindableProperty FlowLastTappedItemProperty =
            BindableProperty.Create(nameof(FlowLastTappedItem), typeof(object), typeof(FlowListView), null, BindingMode.TwoWay);

        /// <summary>
        /// This stub stores the colour but never uses it, so a tapped item gets no highlight,
        /// unlike the library, which paints the tapped item's background with it.
        /// </summary>
        public static readonly BindableProperty FlowTappedBackgroundColorProperty =
            BindableProperty.Create(nameof(FlowTappedBackgroundColor), typeof(Color), typeof(FlowListView), Color.Transparent);

        public event EventHandler<ItemTappedEventArgs> FlowItemTapped;

        public FlowListView() : base(ListViewCachingStrategy.RetainElement)
        {
            ItemTemplate = new DataTemplate(() => new FilaCell(this));
            // A row with a single column is the item itself: tapping the row taps it.
            ItemTapped += (s, e) =>
            {
                if (e.Item is IList fila && fila.Count == 1)
                    TocarElemento(fila[0]);
            };
        }

        public IList FlowItemsSource
        {
            get => (IList)GetValue(FlowItemsSourceProperty);
            set => SetValue(FlowItemsSourceProperty, value);
        }

        public int FlowColumnCount
        {
            get => (int)GetValue(FlowColumnCountProperty);
            set => SetValue(FlowColumnCountProperty, value);
        }

        public DataTemplate FlowColumnTemplate
        {
            get => (DataTemplate)GetValue(FlowColumnTemplateProperty);
            set => SetValue(FlowColumnTemplateProperty, value);
        }

        public object FlowLastTappedItem
        {
            get => GetValue(FlowLastTappedItemProperty);
            set => SetValue(FlowLastTappedItemProperty, value);
        }

        public Color FlowTappedBackgroundColor
        {
            get => (Color)GetValue(FlowTappedBackgroundColorProperty);
            set => SetValue(FlowTappedBackgroundColorProperty, value);
        }

        void CambioFuente(IList anterior, IList nueva)
        {
            if (anterior is INotifyCollectionChanged a)
                a.CollectionChanged -= FuenteCambiada;
            if (nueva is INotifyCollectionChanged n)
                n.CollectionChanged += FuenteCambiada;
            ArmarFilas();
        }

        void FuenteCambiada(object sender, NotifyCollectionChangedEventArgs e) => ArmarFilas();

        void ArmarFilas()
        {
            var fuente = FlowItemsSource;
            if (fuente == null)
            {
                ItemsSource = null;
                return;
            }
            var columnas = Math.Max(1, FlowColumnCount);
            var filas = new List<IList>();
            List<object> fila = null;
            foreach (var item in fuente)
            {
                if (fila == null || fila.Count == columnas)
                    filas.Add(fila = new List<object>());
                fila.Add(item);
            }
            ItemsSource = filas;
        }

        internal void TocarElemento(object item)
        {
            FlowLastTappedItem = item;
            FlowItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, FlowItemsSource?.IndexOf(item) ?? -1));
        }

        internal View CrearColumna(object item)
        {
            var contenido = FlowColumnTemplate is DataTemplateSelector selector
                ? selector.SelectTemplate(item, this).CreateContent()
                : FlowColumnTemplate?.CreateContent();
            var vista = contenido as View ?? (contenido as ViewCell)?.View ?? new Label { Text = item?.ToString() };
            vista.BindingContext = item;
            vista.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => TocarElemento(item)) });
            return vista;
        }

        // The cell of one row: a grid with one column per item.
        class FilaCell : ViewCell
        {
            readonly FlowListView lista;

            public FilaCell(FlowListView lista) => this.lista = lista;

            protected override void OnBindingContextChanged()
            {
                base.OnBindingContextChanged();
                var grid = new Grid { ColumnSpacing = 0, RowSpacing = 0 };
                var columnas = Math.Max(1, lista.FlowColumnCount);
                for (int i = 0; i < columnas; i++)
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                if (BindingContext is IList fila)
                    for (int i = 0; i < fila.Count; i++)
                        grid.Children.Add(lista.CrearColumna(fila[i]), i, 0);
                View = grid;
            }
        }
    }
}
