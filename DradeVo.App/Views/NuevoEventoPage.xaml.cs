/*
 * Collects the inputs for a new event: zone, area, number of reservations, participants and
 * resource. It then sends the user to a dates page or a schedule page, depending on the area's
 * reservation mode. The constructor builds the view model with the preselected area and zone ids.
 * It copies view-model list changes into the pickers by hand through PropertyChanged, and listens
 * on MessagingCenter for the slot or dates chosen on the sub-pages. Choosing an area fills the
 * Reserva picker with 1..ReservaMaxima, and choosing a count there resizes Participantes.
 * Participant rows are built in code, and each control's ClassId holds the participant id that its
 * handler uses to find the matching Participantes object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using DradeVo.App.Entities;
using DradeVo.App.Helpers;
using DradeVo.App.ViewModel;
using GalaSoft.MvvmLight;
using Plugin.Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LayoutOptions = Xamarin.Forms.LayoutOptions;
using Thickness = Xamarin.Forms.Thickness;

namespace DradeVo.App.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NuevoEventoPage : ContentPage
    {
        private readonly NuevoEventoViewModel _vm;
        /// <summary>
        /// The ids passed to the constructor, used only to preselect picker items when the lists
        /// arrive; the default 0 matches only an item whose id is 0.
        /// </summary>
        private readonly int _idZona;
        private readonly int _idArea;
        public NuevoEventoPage(int idArea=0,int idZona=0)
        {
            NavigationPage.SetHasNavigationBar(this, false);      
            
            _vm = new NuevoEventoViewModel(idArea, idZona);
            _idArea = idArea;
            _idZona = idZona;
            // The pickers are filled through Items rather than bindings, so list changes reach
            // them only through this handler.
            _vm.PropertyChanged += VmOnPropertyChanged;

            BindingContext = _vm;

            InitializeComponent();

            // The schedule sub-page's view model returns the chosen HorarioAreas under this key;
            // the page itself is the subscriber.
            MessagingCenter.Subscribe<HorarioNuevoEventoViewModel,HorarioAreas>(this, "HorarioNuevoEvento",
                (sender, horarioAreas) =>
                {
                    Callback(sender, horarioAreas);
                });

            // The dates sub-page returns its FechasEvento under this key, handled like the
            // schedule message but with the panels swapped.
            MessagingCenter.Subscribe<FechasNuevoEventoViewModel, FechasEvento>(this, "FechasNuevoEvento", OnFechasNuevoEvento);
        }

        private static ResourceManager CreateResourceManager()
        {
            // Looks up strings in the assembly that holds TranslateExtension; a new manager is
            // built on every call.
            return new ResourceManager("DradeVo.App.Resources.AppResources", typeof(TranslateExtension).GetTypeInfo().Assembly);
        }

        private void OnFechasNuevoEvento(FechasNuevoEventoViewModel sender, FechasEvento fechasEvento)
        {
            // A null payload leaves the current state alone; otherwise only the dates panel stays
            // visible, the reverse of what Callback sets.
            if (fechasEvento!=null)
            {
                _vm.IsVisibleHorario = false;
                _vm.IsVisibleFechas = true;

                _vm.FechasEvento = fechasEvento;
            }



        }

        private void Callback(HorarioNuevoEventoViewModel horarioNuevoEventoViewModel, HorarioAreas horarioAreas)
        { 
            // Only a non-null slot is applied; _vm.Area is dereferenced below, which holds because
            // the schedule page is opened only after Button_OnClicked has checked that an area is
            // selected.
            if (horarioAreas != null)
            {
                _vm.HorarioEvento = horarioAreas;
                // BackupHorario is a new object with its fields copied, so later assignments to
                // HorarioEvento's properties do not change it.
                _vm.BackupHorario = new HorarioAreas
                {
                    Fecha = horarioAreas.Fecha,
                    Disponible = horarioAreas.Disponible,
                    HoraFin = horarioAreas.HoraFin,
                    HoraInicio = horarioAreas.HoraInicio  ,
                    LugaresDisponibles = horarioAreas.LugaresDisponibles,
                    Ocupado = horarioAreas.Ocupado,
                    Texto=horarioAreas.Texto
            };
                // A null RecursosHabilitados counts as false through GetValueOrDefault.
                if (_vm.Area.RecursosHabilitados.GetValueOrDefault())
                {
                    _vm.BuscarRecursos();
                }
                else
                {
                    _vm.HasRecursos = false;
                }

                _vm.IsVisibleHorario = true;
                _vm.IsVisibleFechas = false;
            }
        }

        private void VmOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Zonas")
            {

                // Rebuilt from scratch on each change, and the item whose id matches _idZona is
                // selected.
                ZonasPicker.Items.Clear();
                for (int i = 0; i < _vm.Zonas.Count; i++)
                {

                    ZonasPicker.Items.Add(_vm.Zonas[i].Nombre);
                    
                    if (_vm.Zonas[i].IdZona == _idZona)
                    {
                        ZonasPicker.SelectedIndex = i;
                        
                    }
                }

                // With a single zone, index 0 is selected whatever _idZona is: for example, zones
                // [A(id 3)] with _idZona 0 selects A.
                if (_vm.Zonas.Count == 1)
                {
                    ZonasPicker.SelectedIndex = 0;
                }
            }


            // Unlike zones, a single area is not auto-selected; only a match on _idArea sets the
            // index.
            if (e.PropertyName == "Areas")
            {
                AreasPicker.Items.Clear();
                for (int i = 0; i < _vm.Areas.Count; i++)
                {
                    AreasPicker.Items.Add(_vm.Areas[i].Nombre);
                    if (_vm.Areas[i].IdArea == _idArea)
                    {
                        AreasPicker.SelectedIndex = i;

                    }
                }
            }


            if (e.PropertyName == "Recursos")
            {
                RecursoPicker.Items.Clear();
                foreach (Recurso recurso in _vm.Recursos)
                {
                    RecursoPicker.Items.Add(recurso.Nombre);
                }
            }
            else if (e.PropertyName == "Close")
            {
                Navigation.PopAsync();
            }

        }
        private void PickImage(object sender, EventArgs e)
        {
            _vm.BuscarImagen();
        }
        async void Button_OnClicked(object sender, EventArgs e)
        {
            ResourceManager resourceManager = CreateResourceManager();
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            // Without a selected area neither sub-page can be built, so the user is warned and
            // nothing is pushed.
            if (_vm.Area == null)
            {
                await DisplayAlert("Error", resourceManager.GetString("DebeSeleccionarUnArea", ci), "Ok");
                return;
            }
            // Mode 151 opens the dates page, passing the area's start and end hours (zero when
            // null) and their labels; any other mode opens the schedule page.
            if (_vm.Area.IdModoReservacion == 151)
            {
                // Both the navigation and modal stacks are checked, so a repeated tap does not
                // push a second copy of the same sub-page.
                if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(FechasNuevoEventoPage)))
                {
                    if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(FechasNuevoEventoPage)))
                    {
                        await Navigation.PushAsync(new FechasNuevoEventoPage(_vm.Area.IdArea, _vm.Area.HoraInicio ?? TimeSpan.Zero, _vm.Area.HoraFin ?? TimeSpan.Zero,_vm.Area.EtiquetaInicio,_vm.Area.EtiquetaFin ));
                    }
                }
            }
            else
            {
                // The current MaxReservacion string is handed to the schedule view model, so the
                // count should be chosen before opening it.
                HorarioNuevoEventoViewModel nuevoEventoViewModel = new HorarioNuevoEventoViewModel(_vm.Area.IdArea, _vm.Area.MaximoHorasEvento, _vm.MaxReservacion);
                HorarioNuevoEventoPage horarioEventoPage = new HorarioNuevoEventoPage(nuevoEventoViewModel);


                if (!Navigation.NavigationStack.Any(x => x.GetType() == typeof(HorarioNuevoEventoPage)))
                {
                    if (!Navigation.ModalStack.Any(x => x.GetType() == typeof(HorarioNuevoEventoPage)))
                    {
                        await Navigation.PushAsync(horarioEventoPage);
                    }
                }
            }
        }

        private void Picker_OnSelectedIndexChangedNum(object sender, EventArgs e)
        {
            ResourceManager resourceManager = CreateResourceManager();
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            int maxreservacion = 0;
            // Maps picker index i to the count i+1: with ReservaMaxima 5 and SelectedIndex 2,
            // MaxReservacion becomes "3"; an index of -1 or beyond ReservaMaxima leaves the
            // previous value.
            for (int i = 0; i < _vm.Area.ReservaMaxima; i++)
            {
                maxreservacion++;
                if (Reserva.SelectedIndex == i)
                {
                    _vm.MaxReservacion = maxreservacion.ToString();
                }
            }

            if (_vm.Area.RequiereParticipantes)
            {
                StackParticipantes.IsVisible = true;
                StackParticipantesInputs.Children.Clear();

                // The list is resized to the chosen count: with 2 participants and a count of 4,
                // ids 3 and 4 are added with empty names; with a count of 1, Take keeps only the
                // first.
                int numtoadd = Convert.ToInt32(_vm.MaxReservacion) - _vm.Participantes.Count;
                if (numtoadd > 0)
                {
                    for (int i = _vm.Participantes.Count; i < Convert.ToInt32(_vm.MaxReservacion); i++)
                    {
                        _vm.Participantes.Add(new Participantes { Id = i + 1,Nombre = string.Empty});
                    }
                }
                else if (numtoadd < 0)
                {
                    _vm.Participantes = _vm.Participantes.Take(Convert.ToInt32(_vm.MaxReservacion)).ToList();
                }

                // Rows are rebuilt for ids 1..Count, which assumes the ids run in order from 1;
                // each row restores its name and switch from the matching object.
                for (int i = 0; i < _vm.Participantes.Count; i++)
                {
                    AddParticipanteElements(i+1);
                }
            }
        }

        
       
        /// <summary>
        /// Builds one horizontal row with a label, a name entry and a "Es Socio" switch; values
        /// come from any existing participant with this id.
        /// </summary>
        private void AddParticipanteElements(long id)
        {
            var existing = _vm.Participantes.FirstOrDefault(x => x.Id == id);

            StackLayout participanteStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5)
            };

            Label participanteNum = new Label
            {
                Text = $"Partcipante {id}",
                FontSize=14,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment =TextAlignment.Center
            };

            Entry nombre = new Entry
            {
                Placeholder = "Nombre",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ClassId = id.ToString(),
                Text = existing?.Nombre ?? string.Empty
            };
            // Attached after Text is set in the initializer, so prefilling does not raise the
            // handler.
            nombre.TextChanged += EntryOnTextChanged;

            StackLayout switchLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };

            Label esSocio = new Label
            {
                Text = "Es Socio",
                FontSize=15,
                Margin = new Thickness(5, 0, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };

            Switch switchItem = new Switch
            {
                ClassId = id.ToString(),
                IsToggled = existing?.EsSocio??false
            };

            // Like the entry, the handler is attached after IsToggled is prefilled.
            switchItem.Toggled += SwitchItemOnToggled;

            switchLayout.Children.Add(esSocio);
            switchLayout.Children.Add(switchItem);

            participanteStackLayout.Children.Add(participanteNum);
            participanteStackLayout.Children.Add(nombre);
            participanteStackLayout.Children.Add(switchLayout);
            
            StackParticipantesInputs.Children.Add(participanteStackLayout);
        } 

        private void EntryOnTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;
            if (entry != null)
            {
                // ClassId always holds the numeric id set in AddParticipanteElements.
                long id = long.Parse(entry.ClassId);
                var obj = _vm.Participantes.FirstOrDefault(x => x.Id == id);
                // A row can exist before its object: Picker_OnSelectedIndexChanged adds row 1
                // without adding a participant, so the first keystroke creates it.
                if (obj ==null)
                {
                    obj = new Participantes()
                    {
                        Id = id,
                        Nombre = entry.Text
                    };

                    _vm.Participantes.Add(obj);
                    return;
                }
                obj.Nombre = entry.Text;
            }
        }

        private void SwitchItemOnToggled(object sender, ToggledEventArgs e)
        {
            var entry = sender as Switch;
            if (entry != null)
            {
                long id = long.Parse(entry.ClassId);
                var obj = _vm.Participantes.FirstOrDefault(x => x.Id == id);
                // Same lazy creation as for the name entry, with an empty name and the new switch
                // value.
                if (obj == null)
                {
                    obj = new Participantes()
                    {
                        Id = id,
                        Nombre = string.Empty,
                        EsSocio = e.Value
                    };

                    _vm.Participantes.Add(obj);
                    return;
                }
                obj.EsSocio = e.Value;
            }
        }

        private void Picker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            ResourceManager resourceManager = CreateResourceManager();
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            // An index of -1 (for example after the Areas rebuild clears the items) clears both
            // the area and the reservation counts, and nothing below runs.
            if (AreasPicker.SelectedIndex < 0 || AreasPicker.SelectedIndex >= _vm.Areas.Count)
            {
                Reserva.Items.Clear();
                _vm.Area = null;
                return;
            }

            for (int i = 0; i < _vm.Areas.Count; i++)
            {
                if (AreasPicker.SelectedIndex == i)
                {
                    _vm.Area = _vm.Areas[i];
                    // A tolerance of 0 hides the notice; otherwise the text wraps the minutes
                    // between two localized strings.
                    if (_vm.Area.ToleranciaReservacion == 0)
                    {
                        _vm.HasTolerancia = false;
                    }
                    else
                    {
                        _vm.HasTolerancia = true;
                        _vm.TextoTolerancia = $"{resourceManager.GetString("EnReservacionesSeRespetaraMaximo", ci)} {_vm.Area.ToleranciaReservacion} {resourceManager.GetString("MinutosSeranRespetados", ci)}";
                    }

                    // Resources are searched only when a slot has already been chosen; otherwise
                    // Callback loads them after the schedule page returns.
                    if (_vm.Area.RecursosHabilitados.GetValueOrDefault() && _vm.HorarioEvento != null)
                    {
                        _vm.BuscarRecursos();
                    }
                    else
                    {
                        _vm.HasRecursos = false;
                    }

                    if (_vm.Area.RequiereParticipantes)
                    {
                        _vm.RequiereParticipantes = true;
                        StackParticipantes.IsVisible = true;
                        StackParticipantesInputs.Children.Clear();
                       
                        // Shows a single row for participant 1, prefilled from any existing
                        // participant with that id; Participantes itself is not reset here.
                        AddParticipanteElements(1);
                    }
                    else
                    {
                        _vm.RequiereParticipantes = false;
                        StackParticipantes.IsVisible = false;
                        StackParticipantesInputs.Children.Clear();
                    }
                }
            }

            // Removes from the end so the remaining indexes stay valid.
            for (int i = Reserva.Items.Count; i > 0; i--)
            {
                int ii = i - 1;
                Reserva.Items.RemoveAt(ii);
            }


            // With ReservaMaxima 0 the picker stays empty and no count is selected.
            for (int i = 1; i <= _vm.Area.ReservaMaxima; i++)
            {
                Reserva.Items.Add(i.ToString());
            }

            if (Reserva.Items.Count > 0)
            {
                Reserva.SelectedIndex = 0;
            }

            // Records the new area's maximum as the reservation limit.
            _vm.ReservacionAntes = _vm.Area.ReservaMaxima;
        }

        private void Picker_OnZonaSelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1 leaves the previous Zona in place, but areas are still reloaded for
            // it.
            for (int i = 0; i < _vm.Zonas.Count; i++)
            {
                if (ZonasPicker.SelectedIndex == i)
                {
                    _vm.Zona = _vm.Zonas[i];
                }
            }

            _vm.BuscarAreas();
        }

        private void AreasPicker_OnFocused(object sender, FocusEventArgs e)
        {
            ResourceManager resourceManager = CreateResourceManager();
            CultureInfo ci = CrossMultilingual.Current.CurrentCultureInfo;

            if (_vm.Zona == null)
            {
                // The alert is not awaited and the picker still opens; it only warns that areas
                // depend on a zone.
                DisplayAlert("Error", resourceManager.GetString("PrimeroSeleccioneUnaZona", ci), "OK");
            }
        }

        private void RecursoPicker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // An index outside the list, such as -1, leaves the previous SelectedRecurso.
            for (int i = 0; i < _vm.Recursos.Count; i++)
            {
                if (i == RecursoPicker.SelectedIndex)
                {
                    _vm.SelectedRecurso = _vm.Recursos[i];
                }
            }
        }
    }
}
