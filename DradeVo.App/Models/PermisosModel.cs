/*
 * Holds the numeric permission ids the app checks and tests them against the list stored in
 * Settings.Permisos. TienePermiso splits the stored '|'-separated string into integers on every
 * call and reports whether the requested id is among them. It returns false whenever the setting
 * is empty or cannot be parsed.
 */
using DradeVo.App.Helpers;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace DradeVo.App.Models
{
    public class PermisosModel
    {

        #region vars 

        /// <summary>
        /// Each constant is compared as a plain integer with the ids in Settings.Permisos, so its
        /// value must match that id, not its position in this list.
        /// </summary>
        public const int Home = 1;
        public const int PasesInvitado = 5;
        public const int PaseSecundario = 37;
        public const int PasesSalida = 6;
        public const int PaseParaMi = 31;
        public const int PaseCuandoDejaInvitado = 32;
        public const int PaseUber = 33;
        public const int Incidentes = 7;
        public const int Areas = 8;
        public const int Reservaciones = 9;
        public const int RegistroPersonal = 10;
        public const int RegistroMascotas = 11;
        public const int SalidaObjetos = 12;
        public const int Emergencia = 13;
        public const int ViciosOcultos = 29;
        public const int Newsletter = 30;

        public const int PantallaComunicados = 35;

        public const int Sugerencias = 36;
        public const int Blog = 38;

        public const int AutorizacionAcceso = 40;

        public const int Comunicados = 2;
        public const int Perfil = 3;

        public const int Consumos = 34;
       
        public const int Notificacione = 20;
        public const int DatosPersonales = 21;
        public const int CuentasAsociadas = 22;
        public const int CambiarContrasena = 23;

        

        public const int Mas = 4;
        public const int ReglamentosSeguridad = 14;
        public const int Asambleas = 15;
        public const int AvisoPrivacidad = 16;
        public const int Documentos = 17;
        public const int DirectorioServicios = 18;
        public const int TelefonosEmergencia = 19;

        public const int AcercaDe = 25;

        public const int BuscadorVisitas = 28;
        public const int Estacionamientos = 27;

        public const int PaseLimitado = 39;

        #endregion vars

        #region TienePermiso

        public bool TienePermiso(int idPermisoApp)
        {
            try
            {
                // The setting is re-read and re-parsed on each call, so a change to
                // Settings.Permisos takes effect at the next check.
                var permisos = Settings.Permisos;

                if (string.IsNullOrWhiteSpace(permisos))
                    return false;

                // For example "1|5|7" becomes [1, 5, 7], so TienePermiso(5) is true and
                // TienePermiso(6) is false. A token such as the empty one in "1||5", or "a", makes
                // int.Parse throw, and the catch then returns false for every id.
                var permisosResident = permisos
                    .Split('|')
                    .Select(int.Parse)
                    .ToList();

                return permisosResident.Any(x => x == idPermisoApp);

            }
            catch
            {
                return false;
            } // End try / catch
        } // End bool TienePermiso(int idPermisoApp)

        #endregion TienePermiso

    }  // End class    
}
