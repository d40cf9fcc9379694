// Stand-in for FFImageLoading's CachedImage (Xamarin.FFImageLoading.Forms, not served here): a plain
// Xamarin.Forms Image.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public bool BitmapOptimizations { get; set; }
    }
}
