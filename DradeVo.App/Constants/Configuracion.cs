namespace DradeVo.App
{
    /// <summary>
    /// Guest-pass duration settings (Settings.IdModalidadDuracionPasesInvitado). Indefinida: no end
    /// date is asked for, so the pass ends on its start day.
    /// </summary>
    public enum Configuracion
    {
        Indefinida = 144
    }
}
