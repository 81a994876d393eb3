/*
 * Holds one registration of the user as exchanged with the server: its type, status, photos,
 * weekly work schedule and an optional carrier. Only the two carrier properties raise change
 * events through ObservableEntity; all other properties are plain and do not notify a bound view.
 * Photos travel both as strings (Foto1 to Foto4) and as bytes (Foto_1 to Foto_4).
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class RegistrosUser : ObservableEntity
    {
        public long IdRegistro { get; set; }
        public int IdTipoRegistro { get; set; }
        public string Tipo { get; set; }
        public string Nombre { get; set; }
        public string Observaciones { get; set; }
        public string Edad { get; set; }
        public string Raza { get; set; }
        public string Vacunas { get; set; }
        public string Certificado { get; set; }
        public string UrlCertificado { get; set; }
        public string ClasificacionPersonal { get; set; }
        public int? IdCatEstatusPersonal { get; set; }
        public string NombreEstatus { get; set; }
        public bool IsEditable { get; set; }
        public bool HasHuella { get; set; }
        public bool PermitirEntrada { get; set; }
        public bool PermitirSalida { get; set; }
        public bool NotificacionPersonal { get; set; }
        /// <summary>
        /// Backing field; set it through IdRegistroPortador so that HasPortador refreshes.
        /// </summary>
        long? _idRegistroPortador;
        /// <summary>
        /// Changing either carrier property also raises HasPortador, since that flag reads both of
        /// them.
        /// </summary>
        public long? IdRegistroPortador
        {
            get { return _idRegistroPortador; }
            set { _idRegistroPortador = value; OnPropertyChanged(nameof(IdRegistroPortador)); OnPropertyChanged(nameof(HasPortador)); }
        }

        string _nombrePortador;
        public string NombrePortador
        {
            get { return _nombrePortador; }
            set { _nombrePortador = value; OnPropertyChanged(nameof(NombrePortador)); OnPropertyChanged(nameof(HasPortador)); }
        }
        public string Foto1 { get; set; }
        public string Foto2 { get; set; }
        public string Foto3 { get; set; }
        public string Foto4 { get; set; }
        public byte[] Foto_1 { get; set; }
        public byte[] Foto_2 { get; set; }
        public byte[] Foto_3 { get; set; }
        public byte[] Foto_4 { get; set; }
        /// <summary>
        /// Each day has a nullable work flag and a nullable start and end hour. Nothing here checks
        /// that the start comes before the end, or that a working day has hours.
        /// </summary>
        public bool? TrabajoLunes { get; set; }
        public bool? TrabajoMartes { get; set; }
        public bool? TrabajoMiercoles { get; set; }
        public bool? TrabajoJueves { get; set; }
        public bool? TrabajoViernes { get; set; }
        public bool? TrabajoSabado { get; set; }
        public bool? TrabajoDomingo { get; set; }
        public TimeSpan? HoraInicioLunes { get; set; }
        public TimeSpan? HoraFinLunes { get; set; }
        public TimeSpan? HoraInicioMartes { get; set; }
        public TimeSpan? HoraFinMartes { get; set; }
        public TimeSpan? HoraInicioMiercoles { get; set; }
        public TimeSpan? HoraFinMiercoles { get; set; }
        public TimeSpan? HoraInicioJueves { get; set; }
        public TimeSpan? HoraFinJueves { get; set; }
        public TimeSpan? HoraInicioViernes { get; set; }
        public TimeSpan? HoraFinViernes { get; set; }
        public TimeSpan? HoraInicioSabado { get; set; }
        public TimeSpan? HoraFinSabado { get; set; }
        public TimeSpan? HoraInicioDomingo { get; set; }
        public TimeSpan? HoraFinDomingo { get; set; }

        /// <summary>
        /// Only the first three string photos have a flag; Foto4 has none.
        /// </summary>
        [JsonIgnore]
        public bool HasImage1 => !string.IsNullOrWhiteSpace(Foto1);
        [JsonIgnore]
        public bool HasImage2 => !string.IsNullOrWhiteSpace(Foto2);
        [JsonIgnore]
        public bool HasImage3 => !string.IsNullOrWhiteSpace(Foto3);
        [JsonIgnore]
        public bool HasPortador => IdRegistroPortador.HasValue || !string.IsNullOrWhiteSpace(NombrePortador);
        [JsonIgnore]
        public Color ColorEstatus => IdCatEstatusPersonal == 2 ? Color.Orange : IdCatEstatusPersonal == 3 ? Color.Red : Color.Green;
    }
}
