namespace DradeVo.App.Entities
{
    // Target of `using static DradeVo.App.Entities.General;` in ViewModel/CarritoViewModel.cs; nothing is read from it.
    public static class General
    {
    }
}
