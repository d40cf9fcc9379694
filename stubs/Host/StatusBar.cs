// The stand-in phone's own device service, put in the place of the app's DefaultDeviceService through
// Locator: it prints the status bar colour the app sets.
using System;
using CompressPDF.Services.Device;
using Xamarin.Forms;

namespace CompressPDF.Host
{
    public class StatusBar : IDeviceService
    {
        public void SetStatusBarColor(Color color)
        {
            Console.WriteLine($"[status bar] {color.ToHex()}");
        }
    }
}
