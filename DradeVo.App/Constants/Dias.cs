namespace DradeVo.App
{
    /// <summary>The server's day ids (catalogue values 5..11, Monday to Sunday).</summary>
    public enum Dias
    {
        Lunes = 5,
        Martes = 6,
        Miercoles = 7,
        Jueves = 8,
        Viernes = 9,
        Sabado = 10,
        Domingo = 11
    }
}
