using Xamarin.Forms;

namespace DradeVo.App
{
    /// <summary>
    /// Menu marker for "sign out": the menus compare an entry's PageType with this type and log
    /// out instead of navigating, so the page itself is never shown.
    /// </summary>
    public class CerrarSesionPage : ContentPage
    {
    }
}
