using System.Threading.Tasks;

namespace DradeVo.App
{
    /// <summary>
    /// Platform share sheet (registered with DependencyService by the platform head).
    /// </summary>
    public interface IShare
    {
        /// <summary>Shares a text, with an optional image (null on Android).</summary>
        Task Show(string title, string message, byte[] image);
    }
}
