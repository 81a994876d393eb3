using System;

namespace DradeVo.App.Views.Common
{
    /// <summary>The value carried by NumberSelector.NumberChanged.</summary>
    public class NumberEventArgs : EventArgs
    {
        public int Number { get; set; }
    }
}
