/*
 * Sets up the Xamarin.Forms application. A static constructor builds the service locator before
 * any instance exists. The instance constructor then registers the Syncfusion license, loads the
 * XAML, tunes HTTP connection settings, prepares AdMob ads and shows the main page inside a
 * navigation bar. Lifecycle overrides attach and detach a connectivity handler, which turns each
 * network change into a toast and a status-bar colour through services resolved from the locator.
 */
using System;
using System.Collections.Generic;
using System.Net;

using CompressPDF.Services.Device;
using CompressPDF.Services.Dialog;
using CompressPDF.ViewModels.Base;
using CompressPDF.Views;

using MarcTron.Plugin;

using Syncfusion.Licensing;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace CompressPDF
{
    public partial class App
    {
        #region Constructors

        /// <summary>
        /// Runs once before the first App instance, so the services resolved later in
        /// UpdateConnectivityStatus are already registered.
        /// </summary>
        static App()
        {
            Locator.Instance.Build();
        }

        public App()
        {
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

            InitializeComponent();

            // Allows eight concurrent HTTP connections per logical processor; on a 4-core device
            // that is 32.
            ServicePointManager.DefaultConnectionLimit = Environment.ProcessorCount * 8;

            // Sends request bodies without first waiting for a 100-Continue reply from the server.
            ServicePointManager.Expect100Continue = false;

            SetupAdmob();

            MainPage = new NavigationPage(new MainPage())
            {
                BarTextColor = Color.White,
                BarBackgroundColor = (Color) Current.Resources["PrimaryColor"]
            };
        }

        #endregion

        #region Overriden Methods

        protected override void OnStart()
        {
            Connectivity.ConnectivityChanged += ConnectivityOnConnectivityChanged;

            // The event only fires on later changes, so the current state is applied once at
            // start.
            UpdateConnectivityStatus(Connectivity.NetworkAccess);
        }

        /// <summary>
        /// Unsubscribing here and subscribing again in OnResume keeps a single handler attached
        /// while the app is in the foreground.
        /// </summary>
        protected override void OnSleep()
        {
            Connectivity.ConnectivityChanged -= ConnectivityOnConnectivityChanged;
        }

        protected override void OnResume()
        {
            Connectivity.ConnectivityChanged += ConnectivityOnConnectivityChanged;
        }

        #endregion

        #region Event Handlers

        private void ConnectivityOnConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            UpdateConnectivityStatus(e.NetworkAccess);
        }

        #endregion

        #region Private Methods

        private void UpdateConnectivityStatus(NetworkAccess networkAccess)
        {
            // Any access level other than full Internet, such as Local or ConstrainedInternet, is
            // treated as offline.
            if (networkAccess != NetworkAccess.Internet)
            {
                Locator.Instance.Resolve<IDialogService>().ShowToast("No Internet Connection", 30000);

                Locator.Instance.Resolve<IDeviceService>().SetStatusBarColor((Color) Current.Resources["ErrorColor"]);

                return;
            }

            Locator.Instance.Resolve<IDeviceService>().SetStatusBarColor((Color) Current.Resources["PrimaryDarkColor"]);
        }

        private void SetupAdmob()
        {
            CrossMTAdmob.Current.AdsId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";

            CrossMTAdmob.Current.UserPersonalizedAds = true;

            CrossMTAdmob.Current.TestDevices = new List<string> { "YOUR_TEST_DEVICE_ID" };

            CrossMTAdmob.Current.LoadInterstitial("YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID");

            // Loads a fresh interstitial each time one closes, so another is ready for the next
            // show; rewarded videos follow the same pattern below.
            CrossMTAdmob.Current.OnInterstitialClosed += (sender, args) =>
            {
                CrossMTAdmob.Current.LoadInterstitial("YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID");
            };

            CrossMTAdmob.Current.LoadRewardedVideo("YOUR_ADMOB_REWARDED_AD_UNIT_ID");

            CrossMTAdmob.Current.OnRewardedVideoAdClosed += (sender, args) =>
            {
                CrossMTAdmob.Current.LoadRewardedVideo("YOUR_ADMOB_REWARDED_AD_UNIT_ID");
            };
        }

        #endregion
    }
}
