/*
 * Popup dialog showing a message; the string constructor chains to the parameterless one first, so
 * lblMessage is built before its text is set.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CompressPDF.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProgressDialog : PopupPage
	{
        public ProgressDialog()
        {
            InitializeComponent();
        }

        public ProgressDialog(string message) : this()
        {
            lblMessage.Text = message;
        }
    }
}
