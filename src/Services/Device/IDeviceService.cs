/*
 * One device operation: setting the status bar to a colour.
 */
using Xamarin.Forms;

namespace CompressPDF.Services.Device
{
    public interface IDeviceService
    {
        void SetStatusBarColor(Color color);
    }
}
