/*
 * Shows a popup page and hands the given file to its view model.
 */
using CompressPDF.Models;
using CompressPDF.ViewModels;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;

namespace CompressPDF.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FileOptionPage : PopupPage
    {
        public FileOptionPage() => InitializeComponent();
        public FileOptionPage(FileItemModel model) : this()
        {
            // Runs after InitializeComponent via this(), so a context set in XAML already exists;
            // any other context type ignores the model.
            if (BindingContext is FileOptionViewModel vm) vm.CurrentFile = model;
        }
    }
}
