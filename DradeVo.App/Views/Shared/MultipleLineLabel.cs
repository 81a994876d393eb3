using Xamarin.Forms;

namespace DradeVo.App.Views.Shared
{
    /// <summary>
    /// Label limited to MaxLines lines (Xamarin.Forms' Label already has MaxLines).
    /// </summary>
    public class MultipleLineLabel : Label
    {
        public MultipleLineLabel()
        {
            LineBreakMode = LineBreakMode.TailTruncation;
        }
    }
}
