/*
 * Platform-neutral device service whose status bar color request does nothing.
 */
using CompressPDF.Services.Device;
using Xamarin.Forms;

namespace CompressPDF.Services.Device
{
    public class DefaultDeviceService : IDeviceService
    {
        public void SetStatusBarColor(Color color)
        {
        }
    }
}
