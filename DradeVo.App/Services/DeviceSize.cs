namespace DradeVo.App
{
    /// <summary>
    /// Screen size in pixels (registered with DependencyService by the platform head).
    /// </summary>
    public interface DeviceSize
    {
        int WidthPixels { get; }
        int HeightPixels { get; }
    }
}
