// Stand-in for Xamarin.FFImageLoading (namespaces FFImageLoading, FFImageLoading.Work, FFImageLoading.Helpers,
// not served). The app imports these namespaces (NuevoIncidentePage, AlimentoDetailPage) but uses nothing from
// them; each holds the entry type of the real namespace so that the imports resolve.
namespace FFImageLoading
{
    /// <summary>The image service; loading is done by Xamarin.Forms here.</summary>
    public static class ImageService
    {
    }
}

namespace FFImageLoading.Work
{
    /// <summary>Parameters of an image load task.</summary>
    public class TaskParameter
    {
    }
}

namespace FFImageLoading.Helpers
{
    /// <summary>The logger the image service writes to.</summary>
    public interface IMiniLogger
    {
    }
}
