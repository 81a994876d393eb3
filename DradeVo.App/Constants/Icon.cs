/*
 * Gathers the FontAwesome glyph strings as compile-time constants, so XAML and code can refer to
 * icons by name instead of by code point. Entities pick among them to show state. Hardware.Estado
 * switches between FAUnlock and FALock, and HorarioAreas.Icono between FACheckCircle and
 * FATimesCircle.
 */
namespace DradeVo.App
{
    /// <summary>
    /// FontAwesome 4 glyphs, drawn with the IconsFontFamily resource or FontAwesomeIcon.Typeface.
    /// </summary>
    public static class Icon
    {
        /// <summary>
        /// Each value is a single private-use character. It shows as the named icon only in a view
        /// that uses the icon font, and other fonts may show a blank or a placeholder box.
        /// </summary>
        public const string FAAngleLeft = "\uf104";
        public const string FAAngleRight = "\uf105";
        public const string FABell = "\uf0f3";
        public const string FABook = "\uf02d";
        public const string FABookmark = "\uf02e";
        public const string FACalendar = "\uf073";
        public const string FACamera = "\uf030";
        public const string FACheck = "\uf00c";
        public const string FACheckCircle = "\uf058";
        public const string FAChevronRight = "\uf054";
        public const string FACircle = "\uf111";
        public const string FAClockO = "\uf017";
        public const string FADownload = "\uf019";
        public const string FAEllipsisH = "\uf141";
        public const string FAFileO = "\uf016";
        public const string FAFont = "\uf031";
        public const string FAGlobe = "\uf0ac";
        /// <summary>
        /// The filled and O-suffixed pairs let a binding swap between two looks of the same icon by
        /// changing one string.
        /// </summary>
        public const string FAHeart = "\uf004";
        public const string FAHeartO = "\uf08a";
        public const string FAInfoCircle = "\uf05a";
        public const string FAKey = "\uf084";
        public const string FAList = "\uf03a";
        public const string FALock = "\uf023";
        public const string FAMinus = "\uf068";
        public const string FAMoney = "\uf0d6";
        public const string FAMusic = "\uf001";
        public const string FAPaperclip = "\uf0c6";
        public const string FAPhone = "\uf095";
        public const string FAPictureO = "\uf03e";
        public const string FAPlus = "\uf067";
        public const string FAQrcode = "\uf029";
        public const string FAQuestion = "\uf128";
        public const string FASend = "\uf1d8";
        public const string FAShoppingCart = "\uf07a";
        public const string FAStar = "\uf005";
        public const string FAStarHalfO = "\uf123";
        public const string FAStarO = "\uf006";
        public const string FATasks = "\uf0ae";
        public const string FAThumbTack = "\uf08d";
        public const string FATimes = "\uf00d";
        public const string FATimesCircle = "\uf057";
        public const string FAUnlock = "\uf09c";
        public const string FAUserPlus = "\uf234";
        public const string FAVideoCamera = "\uf03d";
        /// <summary>
        /// The lowercase "at" in the name is kept as written, so code must refer to it as
        /// Icon.FAat.
        /// </summary>
        public const string FAat = "\uf1fa";
    }
}
