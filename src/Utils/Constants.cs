/*
 * Groups the app's fixed settings into nested classes: the storage bucket, store and privacy
 * links, service URL templates, MessagingCenter keys, the billing product id and the ad unit ids.
 * The view models read these values directly. A message key links a sender in one view model to
 * subscribers in another. For example, ReloadLibrary is sent after a file is saved or deleted and
 * is handled by LibraryViewModel.
 */
using Xamarin.Essentials;

namespace CompressPDF.Utils
{
	public class Constants
	{
        public class Firebase
        {
            public const string Storage_Bucket = "<FIREBASE_STORAGE_BUCKET>";
        }

        public class AppInfo
		{
			/// <summary>
			/// This is a getter, so the link is rebuilt on each read from the installed package
			/// name.
			/// </summary>
			public static string AndroidUrl => "https://play.google.com/store/apps/details?id=" + Xamarin.Essentials.AppInfo.PackageName;
			public static string iOSUrl => string.Empty;

			public static string AndroidPublisherUrl => $"https://play.google.com/store/apps/developer?id=ExamplePublisher";
			public static string iOSPublisherUrl => "";

			public static string Privacy => "https://privacy.example/compresspdf-privacy";
		}

        public class Service
        {
            /// <summary>
            /// The placeholders are positional: {0} takes the blob URI and {1} takes the suggestion
            /// flag.
            /// </summary>
            public const string CompressPdfUrl = "https://compress-api.example/api/compresspdf?bloburi={0}&includeSuggestion={1}";
            public const string PurchaseReportUrl = "https://compress-api.example/api/PurchaseReport?appName={0}&itemName={1}&success={2}&message={3}";
        }

        /// <summary>
        /// The Start and End keys bracket each phase of the add-file flow (upload, process,
        /// download) for the pages that subscribe to them.
        /// </summary>
        public class MessageKeys
        {
            public const string FilePicked = "FilePicked";
            public const string StartUpload = "StartUpload";
            public const string EndUpload = "EndUpload";
            public const string StartProcess = "StartProcess";
            public const string EndProcess = "EndProcess";
            public const string StartDownload = "StartDownload";
            public const string EndDownload = "EndDownload";
            public const string ProPurchased = "ProPurchased";
            public const string PurchasedLoaded = "PurchasedLoaded";

            public const string ReloadLibrary = "ReloadLibrary";
        }

        public class Billing
        {
            /// <summary>
            /// This is compared against the store's ProductId when products and purchases are
            /// loaded, and passed to PurchaseAsync.
            /// </summary>
            public const string ProVersion = "proversion";
        }

        public class AdmobId
        {
            public const string AppId = "<ADMOB_APP_ID>";
            public const string AdsRewarded = "<ADMOB_REWARDED_UNIT_ID>";
            public const string AdsInterstitial = "<ADMOB_INTERSTITIAL_UNIT_ID>";
            public const string AdsSmallBanner = "<ADMOB_SMALL_BANNER_UNIT_ID>";
        }
    }
}
