namespace DradeVo.App.Views.Common
{
    /// <summary>Multiple choice: a tap switches the mark on and off.</summary>
    public class CustomCheckBox : CheckControl
    {
        protected override string CheckedGlyph => "\uf046";   // check-square-o
        protected override string UncheckedGlyph => "\uf096"; // square-o
        protected override bool Toggle(bool current) => !current;
    }
}
