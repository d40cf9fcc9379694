/*
 * Shows the tabbed main page whose title tracks purchase state, set at construction and refreshed
 * when a MainViewModel sends ProPurchased or PurchasedLoaded.
 */
using CompressPDF.ViewModels;
using CompressPDF.ViewModels.Base;
using CompressPDF.Utils;
using CompressPDF.Views;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CompressPDF.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : TabbedPage
    {
        /// <summary>
        /// Hands the page to its binding context when that implements IHandlePageAppearing; the
        /// returned task is not awaited.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            (BindingContext as IHandlePageAppearing)?.OnPageAppearingAsync(this);
        }

        void UpdateUI()
        {
            // Pro users see the app name followed by " (PRO)".
            Title = Settings.IsProVersion ? AppInfo.Name + " (PRO)" : AppInfo.Name;
        }

        public MainPage()
        {
            InitializeComponent();

            UpdateUI();
            
            MessagingCenter.Subscribe<MainViewModel>(this, "ProPurchased", (m) =>
            {
                UpdateUI();
            });

            MessagingCenter.Subscribe<MainViewModel>(this, "PurchasedLoaded", (m) =>
            {
                UpdateUI();
            });

        }

    }
}
