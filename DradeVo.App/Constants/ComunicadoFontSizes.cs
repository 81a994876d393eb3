namespace DradeVo.App
{
    /// <summary>
    /// The three text sizes of ComunicadoPage (title, date, body). Medium matches the page's XAML.
    /// </summary>
    public static class ComunicadoFontSizes
    {
        public const double TituloSmall = 20;
        public const double TituloMedium = 24;
        public const double TituloBig = 30;
        public const double FechaSmall = 14;
        public const double FechaMedium = 18;
        public const double FechaBig = 22;
        public const double DescripcionSmall = 14;
        public const double DescripcionMedium = 18;
        public const double DescripcionBig = 24;
    }
}
