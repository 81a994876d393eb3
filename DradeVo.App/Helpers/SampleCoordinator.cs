using System;

namespace DradeVo.App.ViewModel
{
    /// <summary>
    /// Asks the root page to show the main menu the next time it appears (raised before a
    /// PopToRoot from a menu entry with custom navigation).
    /// </summary>
    public static class SampleCoordinator
    {
        public static event EventHandler PresentMainMenuOnAppearance;

        public static void RaisePresentMainMenuOnAppearance()
        {
            PresentMainMenuOnAppearance?.Invoke(null, EventArgs.Empty);
        }
    }
}
