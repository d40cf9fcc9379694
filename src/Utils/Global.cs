/*
 * Holds the pro product that MainViewModel finds in the store, or null if none was found.
 */
using Plugin.InAppBilling.Abstractions;

namespace CompressPDF.Utils
{
    public class Global
    {
        public static InAppBillingProduct ProVersion { get; set; }
    }
}
