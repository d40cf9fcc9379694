/*
 * Reusable view whose content is declared in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CompressPDF.Views.Templates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FileItemTemplate : ContentView
	{
		public FileItemTemplate()
		{
			// Builds the XAML-declared controls; without it the view stays empty.
			InitializeComponent();
		}
	}
}
