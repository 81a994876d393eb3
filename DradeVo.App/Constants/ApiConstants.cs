namespace DradeVo.App.Constants
{
    /// <summary>
    /// Brand ids. Settings.IdMarca starts at MarcaId (0 is DradeVo); the other two are the brands a
    /// device token can be registered for (LoginModel.AddActualizarDeviceUser).
    /// </summary>
    public static class ApiConstants
    {
        public const int MarcaId = 0;
        public const int MarcaAxis = 1;
        public const int MarcaJalvirex = 2;
    }
}
