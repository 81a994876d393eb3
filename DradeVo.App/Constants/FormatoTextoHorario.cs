namespace DradeVo.App
{
    /// <summary>How an hour slot is written: its start only, or "start - end".</summary>
    public enum FormatoTextoHorario
    {
        HoraInicio,
        HoraInicioAHoraFin
    }
}
