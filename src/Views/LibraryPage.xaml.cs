/*
 * Code-behind for a tab page that drops its first toolbar item once the pro version is owned,
 * rechecking whenever purchase messages arrive from the main view model. When a download finishes,
 * it makes itself the current tab of its tabbed parent. On appearing, it passes itself to the
 * binding context if that context handles page appearing.
 */
using System;
using CompressPDF.Models;
using CompressPDF.ViewModels;
using CompressPDF.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CompressPDF.Utils;

namespace CompressPDF.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LibraryPage : ContentPage
    {
        public LibraryPage()
        {
            InitializeComponent();

            // This runs once at construction, so pro users start without the button; the
            // subscriptions below handle purchases made later.
            UpdateUI();

            MessagingCenter.Subscribe<MainViewModel>(this, "ProPurchased", m => UpdateUI());
            MessagingCenter.Subscribe<MainViewModel>(this, "PurchasedLoaded", m => UpdateUI());
            MessagingCenter.Subscribe<AddFileViewModel, FileDownloadModel>(this, "EndDownload", EndDownload);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (BindingContext is IHandlePageAppearing vm)
            {
                vm.OnPageAppearingAsync(this);
            }
        }

        private void EndDownload(AddFileViewModel viewModel, FileDownloadModel model)
        {
            if (Parent is TabbedPage tabbedPage)
            {
                tabbedPage.CurrentPage = this;
            }
        }

        private void UpdateUI()
        {
            // The text check means repeated calls, one per message, remove the button only once
            // and leave other toolbar items alone.
            if (Settings.IsProVersion && ToolbarItems[0].Text == "Purchase")
            {
                ToolbarItems.RemoveAt(0);
            }
        }
    }
}
