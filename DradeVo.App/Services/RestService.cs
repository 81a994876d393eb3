using Xamarin.Forms;

namespace DradeVo.App.Services
{
    /// <summary>
    /// Where attached files are downloaded from, and which platform the app runs on.
    /// </summary>
    public static class RestService
    {
        /// <summary>1 on Android, 2 on iOS, 0 elsewhere.</summary>
        public static int LocalOS
        {
            get
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.Android:
                        return 1;
                    case Device.iOS:
                        return 2;
                    default:
                        return 0;
                }
            }
        }

        /// <summary>Base address of the files the server hands out by name.</summary>
        public static string UrlBaseFiles => "https://files.example/documentos/";
    }
}
