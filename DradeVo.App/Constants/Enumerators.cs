/*
 * Nests catalogue-id enums under one static class. MismoDia uses the same value, 144, as
 * Configuracion.Indefinida.
 */
namespace DradeVo.App
{
    public static class Enumerators
    {
        /// <summary>Catalogue ids of Settings.IdModalidadDuracionPasesInvitado.</summary>
        public enum ModalidadDuracionPasesInvitado
        {
            MismoDia = 144,
            RangoFechas = 145
        }
    }
}
