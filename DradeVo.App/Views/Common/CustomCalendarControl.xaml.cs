/*
 * Renders one month as a grid of day buttons under a row of weekday headers, and lets the user
 * move between months and toggle days on and off. SelectedMonthInt and SelectedYear name the month
 * on screen. The back and forward buttons and the month/year picker change them, CreateDate
 * rebuilds the grid, and then MonthChanged is raised. Each day button carries its date string in
 * ClassId, which ties it to the selected list. Host code can select, block, unblock or cap dates:
 * either a visible button is recoloured in place, or the month is redrawn.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using DradeVo.App.Helpers;
using Plugin.Multilingual;
using Xamarin.Forms;

namespace DradeVo.App.Views.Common
{
    public partial class CustomCalendarControl : ContentView
    {
        #region Bindables

        /// <summary>
        /// Defaults to 1900; together with MaxYear it bounds the year list Anios shown in
        /// PickerAnio.
        /// </summary>
        public static readonly BindableProperty MinYearProperty =
            BindableProperty.Create(nameof(MinYear), typeof(int), typeof(CustomCalendarControl),
                1900, BindingMode.TwoWay);

        /// <summary>
        /// Defaults to 2100 and is inclusive, so the two defaults give 201 years.
        /// </summary>
        public static readonly BindableProperty MaxYearProperty =
            BindableProperty.Create(nameof(MaxYear), typeof(int), typeof(CustomCalendarControl),
                2100, BindingMode.TwoWay);

        #endregion
        #region Props

        public int MinYear
        {
            get => (int)GetValue(MinYearProperty);
            set => SetValue(MinYearProperty, value);
        }

        public int MaxYear
        {
            get => (int)GetValue(MaxYearProperty);
            set => SetValue(MaxYearProperty, value);
        }

        /// <summary>
        /// When set, CreateDate draws every day on or after this value grey and disabled; null
        /// means no cap.
        /// </summary>
        DateTime? maxFecha = null;
        /// <summary>
        /// SelectedYear and SelectedMonthInt (1 to 12) name the month on screen; the back and
        /// forward handlers roll them across year boundaries without clamping to MinYear or
        /// MaxYear.
        /// </summary>
        int SelectedYear;
        /// <summary>
        /// Replaced by a new Grid on every CreateGridCalander call, so buttons found here always
        /// belong to the month currently displayed.
        /// </summary>
        Grid gridCalander;
        private int SelectedMonthInt = 0;

        #endregion

        public event EventHandler<MonthChangedEventArgs> MonthChanged;
        public event EventHandler<DateClickedEventArgs> DateClicked;

        /// <summary>
        /// Supplies localized month and weekday names, using the culture captured in ci when the
        /// control is constructed.
        /// </summary>
        ResourceManager resmgr = new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
        System.Globalization.CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;
        /// <summary>
        /// Selected days are held as "dd/MM/yyyy" strings, the same text each day button gets as
        /// ClassId, so membership tests compare strings rather than DateTime values.
        /// </summary>
        List<string> FechasSeleccionadas = new List<string>();
        /// <summary>
        /// CreateDate matches these by .Date, while SetFechaBloqueada's duplicate check compares
        /// full DateTime values including time of day.
        /// </summary>
        List<DateTime> FechasBloqueadas = new List<DateTime>();
        List<string> Meses = new List<string>();
        List<int> Anios = new List<int>();

        public CustomCalendarControl()
        {
            InitializeComponent();
            // Index 0 is January, so the name for SelectedMonthInt is Meses[SelectedMonthInt - 1].
            Meses = new List<string> {       resmgr.GetString("Enero", ci),
             resmgr.GetString("Febrero", ci),
             resmgr.GetString("Marzo", ci),
             resmgr.GetString("Abril", ci),
             resmgr.GetString("Mayo", ci),
             resmgr.GetString("Junio", ci),
             resmgr.GetString("Julio", ci),
             resmgr.GetString("Agosto", ci),
             resmgr.GetString("Septiembre", ci),
             resmgr.GetString("Octubre", ci),
             resmgr.GetString("Noviembre", ci),
             resmgr.GetString("Diciembre", ci)
            };
            // Built from MinYear and MaxYear as they stand during construction; values set later
            // are picked up by OnPropertyChanged.
            Anios = new List<int>();
            for (int i = MinYear; i <= MaxYear; i++)
            {
                Anios.Add(i);
            }

            PickerAnio.ItemsSource = Anios;
            PickerMes.ItemsSource = Meses;

            SelectedMonthInt = DateTime.Today.Month;
            SelectedYear = DateTime.Today.Year;
            CreateGridCalander();
            CreateDate();
            // Subscribed after the first draw; from then on any change to MinYear or MaxYear
            // rebuilds the year list.
            PropertyChanged += OnPropertyChanged;
        }
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MaxYear) || e.PropertyName == nameof(MinYear))
            {
                // A new list is assigned so the picker receives a new ItemsSource; year indexes
                // used by the label taps and GradientButton_OnClicked follow it, e.g. MinYear 2000
                // and MaxYear 2030 give 31 entries with 2000 at index 0.
                Anios = new List<int>();
                for (int i = MinYear; i <= MaxYear; i++)
                {
                    Anios.Add(i);
                }

                PickerAnio.ItemsSource = Anios;
            }
        }

        /// <summary>
        /// The given list is read only by the CreateDate call here; afterwards the field holds a
        /// new empty list, so a later redraw such as after month navigation greys only dates added
        /// since through SetFechaBloqueada.
        /// </summary>
        public void SetFechasBloqueadas(List<DateTime> fechasBloqueadas)
        {
            FechasBloqueadas = fechasBloqueadas;
            CreateDate();
            FechasBloqueadas = new List<DateTime>();
        }
        /// <summary>
        /// Records the date and, if its button is in the month on screen, greys and disables it in
        /// place without a redraw; dates in other months take effect at the next CreateDate.
        /// </summary>
        public void SetFechaBloqueada(DateTime fecha)
        {
            if (FechasBloqueadas.Any(x => x == fecha))
            {
                return;
            }
            FechasBloqueadas.Add(fecha);
            // Matches by the ClassId text CreateDate gives each day button.
            var button = gridCalander.Children.FirstOrDefault(x => x.ClassId == fecha.ToString("dd/MM/yyyy") && x.GetType() == typeof(Button));
            if (button != null)
            {
                button.BackgroundColor = Color.DarkGray;
                button.IsEnabled = false;
            }
        }
        /// <summary>
        /// Re-enables the visible button in place; the past-date and maxFecha rules are applied
        /// again only on the next CreateDate.
        /// </summary>
        public void DesbloquearFecha(DateTime fecha)
        {
            FechasBloqueadas.Remove(fecha);
            var button = gridCalander.Children.FirstOrDefault(x => x.ClassId == fecha.ToString("dd/MM/yyyy") && x.GetType() == typeof(Button));
            if (button != null)
            {
                button.BackgroundColor = Color.White;
                button.IsEnabled = true;
            }
        }

        /// <summary>
        /// Duplicates are ignored by comparing formatted strings; the visible button is turned
        /// green and enabled.
        /// </summary>
        public void SetFechaSeleccionada(DateTime fecha)
        {
            if (FechasSeleccionadas.Any(x => x == fecha.ToString("dd/MM/yyyy")))
            {
                return;
            }
            FechasSeleccionadas.Add(fecha.ToString("dd/MM/yyyy"));
            var button = gridCalander.Children.FirstOrDefault(x => x.ClassId == fecha.ToString("dd/MM/yyyy") && x.GetType() == typeof(Button));
            if (button != null)
            {
                button.BackgroundColor = Color.LimeGreen;
                button.IsEnabled = true;
            }
        }

        /// <summary>
        /// Removing a date that was never selected leaves the list unchanged.
        /// </summary>
        public void RemoveFechaSeleccionada(DateTime fecha)
        {
            var button = gridCalander.Children.FirstOrDefault(x => x.ClassId == fecha.ToString("dd/MM/yyyy") && x.GetType() == typeof(Button));
            if (button != null)
            {
                button.BackgroundColor = Color.White;
            }
            FechasSeleccionadas.Remove(fecha.ToString("dd/MM/yyyy"));
        }
        /// <summary>
        /// Recolours each selected button in the visible month before replacing the list; entries
        /// for other months are dropped with it.
        /// </summary>
        public void ClearFechasSeleccionadas()
        {
            foreach (var fechaSeleccionada in FechasSeleccionadas)
            {
                var button = gridCalander.Children.FirstOrDefault(x => x.ClassId == fechaSeleccionada && x.GetType() == typeof(Button));
                if (button != null)
                {
                    button.BackgroundColor = Color.White;
                }
            }
            FechasSeleccionadas = new List<string>();
        }

        /// <summary>
        /// Redraws at once so the cap applies to the month on screen; passing null lifts it.
        /// </summary>
        public void SetMaxFecha(DateTime? fecha)
        {
            maxFecha = fecha;
            CreateDate();
        }

        void CreateGridCalander()
        {
            // Rows and columns alternate 1-unit separator lines at even indexes with 50-unit cells
            // at odd indexes 1 to 13, giving seven day columns and room for a header row plus six
            // week rows.
            gridCalander = new Grid()
            {
                Padding = 0,
                ColumnSpacing = 0,
                Margin = new Thickness(10, 0, 10, 0),
                RowDefinitions =
                {
                    new RowDefinition {Height = 1},
                    new RowDefinition {Height = 50},
                    new RowDefinition {Height = 1},
                    new RowDefinition {Height = 50},
                    new RowDefinition {Height = 1},
                    new RowDefinition {Height= 50},
                    new RowDefinition {Height = 1},
                    new RowDefinition {Height= 50},
                    new RowDefinition {Height = 1},
                    new RowDefinition {Height = 50},
                    new RowDefinition {Height = 1},
                    new RowDefinition {Height = 50},
                    new RowDefinition {Height = 1},
                    new RowDefinition {Height = 50},
                    new RowDefinition {Height = 1},
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(){Width = 1},
                    new ColumnDefinition(){Width = 50},
                    new ColumnDefinition(){Width = 1},
                    new ColumnDefinition(){Width = 50},
                    new ColumnDefinition(){Width = 1},
                    new ColumnDefinition(){Width = 50},
                    new ColumnDefinition(){Width = 1},
                    new ColumnDefinition(){Width = 50},
                    new ColumnDefinition(){Width = 1},
                    new ColumnDefinition(){Width = 50},
                    new ColumnDefinition(){Width = 1},
                    new ColumnDefinition(){Width = 50},
                    new ColumnDefinition(){Width = 1},
                    new ColumnDefinition(){Width = 50},
                    new ColumnDefinition(){Width = 1},
                }
            };

            Button[] buttons = new Button[7];

            // Sunday comes first, matching DayOfWeek where Sunday is 0, so header i sits in column
            // 2*i+1 just as CreateDate places the days.
            string[] daysOfTheWeek = new string[]
            {
                resmgr.GetString("DomingoAbr",ci),resmgr.GetString("LunesAbr",ci),resmgr.GetString("MartesAbr",ci),resmgr.GetString("MiercolesAbr",ci),resmgr.GetString("JuevesAbr",ci),resmgr.GetString("ViernesAbr",ci),resmgr.GetString("SabadoAbr",ci)
            };

            for (int i = 0; i <= 6; i++)
            {
                buttons[i] = new Button()
                {
                    Text = daysOfTheWeek[i],
                    BackgroundColor = Color.Transparent,
                    FontSize = 10,
                    CornerRadius = 0,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
            }

            // Headers go in row 1, columns 1, 3, and so on up to 13.
            int col = 1;
            int row = 1;
            for (int i = 0; i <= 6; i++)
            {
                gridCalander.Children.Add(buttons[i], col, row);
                col += 2;
            }

            // The new grid replaces whatever the container showed, which is how CreateDate
            // discards the previous month's buttons.
            gridstack.Content = null;
            gridstack.Content = gridCalander;

        }

        /// <summary>
        /// January steps back to December of the previous year; the redraw comes before
        /// MonthChanged so a handler calling SetFechaBloqueada or SetFechaSeleccionada finds the
        /// new month's buttons.
        /// </summary>
        private void btnBack_Clicked(object sender, EventArgs e)
        {
            if (SelectedMonthInt == 1)
            {
                SelectedMonthInt = 12;
                SelectedYear--;
            }
            else
            {
                SelectedMonthInt--;
            }

            CreateDate();
            MonthChanged?.Invoke(this, new MonthChangedEventArgs { Anio = SelectedYear, Mes = SelectedMonthInt });
        }

        /// <summary>
        /// December rolls forward to January of the next year, with the same redraw-then-event
        /// order as btnBack_Clicked.
        /// </summary>
        private void btnForward_Clicked(object sender, EventArgs e)
        {
            if (SelectedMonthInt == 12)
            {
                SelectedMonthInt = 1;
                SelectedYear++;
            }
            else
            {
                SelectedMonthInt++;
            }

            CreateDate();
            MonthChanged?.Invoke(this, new MonthChangedEventArgs { Anio = SelectedYear, Mes = SelectedMonthInt });
        }

        /// <summary>
        /// IndexOf gives -1 when SelectedYear lies outside MinYear to MaxYear, leaving the year
        /// picker with no selection; GradientButton_OnClicked then keeps SelectedYear.
        /// </summary>
        private void lblmonth_tapped(object sender, EventArgs e)
        {
            PickerAnio.SelectedIndex = Anios.IndexOf(SelectedYear);
            PickerMes.SelectedIndex = SelectedMonthInt - 1;
            MonthYearPicker1.IsVisible = true;
        }

        /// <summary>
        /// Same as lblmonth_tapped, so tapping either label opens the combined month/year picker.
        /// </summary>
        private void lblYear_tapped(object sender, EventArgs e)
        {
            PickerAnio.SelectedIndex = Anios.IndexOf(SelectedYear);
            PickerMes.SelectedIndex = SelectedMonthInt - 1;
            MonthYearPicker1.IsVisible = true;
        }

        /// <summary>
        /// Rebuilds the whole month in four steps. It updates both labels and makes a fresh grid
        /// with headers. It then creates one button per day, colouring and enabling it from today,
        /// the selected and blocked lists, and maxFecha. Finally it lays the buttons out week by
        /// week.
        /// </summary>
        void CreateDate()
        {
            lblYear.Text = SelectedYear.ToString();
            lblSelectedMonth.Text = Meses[SelectedMonthInt - 1];
            Button[] buttons = new Button[31];
            //first day of selected month
            var firstDayOfTheMonth = new DateTime(Convert.ToInt32(SelectedYear), SelectedMonthInt, 1);
            //last day of selected month
            var lastDayOfTheMonth = new DateTime(Convert.ToInt32(SelectedYear), SelectedMonthInt, DateTime.DaysInMonth(Convert.ToInt32(SelectedYear), SelectedMonthInt));

            // DayOfWeek as an int, Sunday 0 to Saturday 6, which picks the starting column below.
            var startDay = (int)firstDayOfTheMonth.DayOfWeek;

            gridCalander.Children.Clear();
            CreateGridCalander();
            for (int day = firstDayOfTheMonth.Day; day <= lastDayOfTheMonth.Day; day++)
            {
                DateTime date = new DateTime(Convert.ToInt32(SelectedYear), (int)SelectedMonthInt, (int)day);
                FontAttributes fontAttributes = FontAttributes.None;
                Color bgColor = Color.Transparent;
                Color textColor = Color.Black;
                // Later rules change only background and enabled state, so today keeps its red
                // bold text even when greyed.
                if (date == DateTime.Today)
                {
                    fontAttributes = FontAttributes.Bold;
                    textColor = Color.Red;
                }

                //fechas seleccionadas
                if (FechasSeleccionadas != null && FechasSeleccionadas.Any(x => x == date.ToString("dd/MM/yyyy")))
                {
                    bgColor = Color.LimeGreen;
                }

                //fechas no permitidas y pasadas
                bool isEnabled = true;
                // Days before today are disabled but keep their background, so a selected past day
                // still shows green.
                if (date < DateTime.Today)
                {
                    isEnabled = false;
                }

                // Checked after selection, so blocked grey wins over green.
                if (FechasBloqueadas != null && FechasBloqueadas.Any(x => x.Date == date.Date))
                {
                    bgColor = Color.DarkGray;
                    isEnabled = false;
                }


                // The date is midnight, so a maxFecha of the 20th at 00:00 disables the 20th
                // itself, while one of the 20th at 09:00 leaves the 20th enabled.
                if (maxFecha != null && date >= maxFecha)
                {
                    bgColor = Color.DarkGray;
                    isEnabled = false;
                }

                // ClassId carries the date string that links this button to FechasSeleccionadas
                // and to the lookups in the Set and Remove methods.
                buttons[day - 1] = new Button()
                {
                    Text = day.ToString(),
                    FontSize = 12,
                    FontAttributes = fontAttributes,
                    BackgroundColor = bgColor,
                    TextColor = textColor,
                    IsEnabled = isEnabled,
                    ClassId = date.ToString("dd/MM/yyyy")
                };

                buttons[day - 1].Clicked += Calendar_Clicked;
            }

            var calendarRow = 3;
            var columnNum = 0;
            // Maps startDay d to column 2d+1; a month starting on Wednesday (3) begins in column
            // 7.
            if (startDay == 0)
            {
                columnNum = 1;
            }
            else if (startDay == 1)
            {
                columnNum = 3;
            }
            else if (startDay == 2)
            {
                columnNum = 5;
            }
            else if (startDay == 3)
            {
                columnNum = 7;
            }
            else if (startDay == 4)
            {
                columnNum = 9;
            }
            else if (startDay == 5)
            {
                columnNum = 11;
            }
            else
            {
                columnNum = 13;
            }
            // Each outer pass fills one week row starting at row 3, and reaching column 15 ends
            // the row. Starting in column 7, days 1 to 4 fill columns 7, 9, 11 and 13, then day 5
            // opens row 5 at column 1. Once the days run out, the remaining passes add nothing. At
            // most rows 3 to 13 receive buttons, as for a 31-day month starting on Saturday.
            var days = 1;
            for (int index = 1; index <= 7; index++)
            {
                for (int day = 1; day <= 7; day++)
                {
                    if (days > lastDayOfTheMonth.Day)
                    {
                        break;
                    }

                    gridCalander.Children.Add(buttons[days - 1], columnNum, calendarRow);
                    columnNum += 2;
                    days++;
                    if (columnNum == 15)
                    {
                        break;
                    }
                }

                columnNum = 1;
                calendarRow += 2;
            }
        }

        /// <summary>
        /// Toggles the day between selected and not, colouring it green or white, then raises
        /// DateClicked with Selected true when this click added the date; the clicked button, not
        /// the control, is passed as sender.
        /// </summary>
        void Calendar_Clicked(object sender, EventArgs e)
        {
            bool isSeleccionado = false;
            Button button = sender as Button;
            if (button != null)
            {
                isSeleccionado = FechasSeleccionadas.Any(x => x == button.ClassId);
                if (isSeleccionado)
                {
                    button.BackgroundColor = Color.White;
                    FechasSeleccionadas.Remove(button.ClassId);
                }
                else
                {
                    button.BackgroundColor = Color.LimeGreen;
                    FechasSeleccionadas.Add(button.ClassId);
                }
            }

            // Parsed with the same "dd/MM/yyyy" pattern used to build ClassId.
            var fecha = DateTime.ParseExact(button.ClassId, "dd/MM/yyyy", CultureInfo.InvariantCulture);
            DateClicked?.Invoke(sender, new DateClickedEventArgs { Date = fecha, Selected = !isSeleccionado });
        }

        /// <summary>
        /// Hides the picker without applying its selection.
        /// </summary>
        private void CerrarMonthYearPicker_OnClicked(object sender, EventArgs e)
        {
            MonthYearPicker1.IsVisible = false;
        }

        /// <summary>
        /// Applies the picker's month and year, falling back to SelectedYear when no year is
        /// chosen; redraw and MonthChanged happen only when the choice differs from the month
        /// shown.
        /// </summary>
        private void GradientButton_OnClicked(object sender, EventArgs e)
        {
            var year = PickerAnio.SelectedIndex >= 0 ? Anios[PickerAnio.SelectedIndex] : SelectedYear;
            var month = PickerMes.SelectedIndex + 1;
            if (month != SelectedMonthInt || year != SelectedYear)
            {
                SelectedMonthInt = month;
                SelectedYear = year;
                CreateDate();
                MonthChanged?.Invoke(this, new MonthChangedEventArgs { Anio = year, Mes = month });
            }
            MonthYearPicker1.IsVisible = false;
        }
    }
}
