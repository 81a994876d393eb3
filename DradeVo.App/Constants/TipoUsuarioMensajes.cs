namespace DradeVo.App
{
    /// <summary>Who sent a chat message (IncidenteChat.TipoEnvio); 2 is drawn on the left.</summary>
    public enum TipoUsuarioMensajes
    {
        Usuario = 1,
        Administrador = 2
    }
}
