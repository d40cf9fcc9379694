/*
 * Holds one option's action type, its icon and name with their colors, and a flag for drawing a
 * separator.
 */
using CompressPDF.ViewModels;
using Xamarin.Forms;

namespace CompressPDF.Models
{
    public class FileOptionModel
    {
        public ActionType ActionType { get; set; }
        public string Icon { get; set; }
        public Color IconColor { get; set; }
        public string Name { get; set; }
        public Color NameColor { get; set; }
        public bool ShowSeparator { get; set; }
    }
}
