/*
 * Formats a byte count for display by dividing by 1024 until it fits a unit.
 */
using System;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CompressPDF.Utils
{
    public static class Extensions
    {
        public static string ToDisplaySize (this long fileSize)
        {
            string[] sizes = { "B", "KB", "MB", "GB", "TB" };
            double dFileSize = fileSize;
            int order = 0;
            // The loop stops at TB so the index stays inside the array. For example, 1536 is
            // divided once and gives "1.50 KB", while 500 stays "500.00 B".
            while (dFileSize >= 1024 && order < sizes.Length - 1)
            {
                order++;
                dFileSize /= 1024;
            }

            return String.Format("{0:0.00} {1}", dFileSize, sizes[order]);
        }
    }
}
