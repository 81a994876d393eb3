using System;
using GalaSoft.MvvmLight;

namespace DradeVo.App.ViewModel
{
    /// <summary>A tile or list entry of the main screens: its text, icon, visibility and the page it opens.</summary>
    public class PantallasPrincipales : ObservableObject
    {
        private bool _isVisible = true;

        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>An image name, or a FontAwesome glyph (Icon.FA…).</summary>
        public string Icon { get; set; }

        public string IconFA { get; set; }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { Set(ref _isVisible, value); }
        }

        public Type PageType { get; set; }
    }
}
