/*
 * Runs the add-file flow from start to finish. The user picks a PDF, it is uploaded to storage
 * under a random name, and the blob URI is sent for compression. The result is downloaded at once
 * for pro users. Other users get it after a rewarded or interstitial ad, or straight away when no
 * ad is loaded. The download is saved in the app data folder, recorded in Settings and announced
 * with ReloadLibrary. ProcessFile stores FileDownload, and DownloadAsync later reads it, possibly
 * from an ad callback. Each phase sends Start and End messages.
 */
using System;
using System.Threading.Tasks;
using CompressPDF.Models;
using CompressPDF.Services;
using CompressPDF.Services.Firebase;
using CompressPDF.ViewModels.Base;
using CompressPDF.Utils;
using MarcTron.Plugin;
using MarcTron.Plugin.CustomEventArgs;
using MvvmHelpers.Commands;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Permissions.Abstractions;
using Syncfusion.Pdf.Parsing;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CompressPDF.ViewModels
{
    public class AddFileViewModel : MainViewModel
    {
        public AddFileViewModel()
        {
            NewFileCommand = new AsyncCommand(NewFileAsync);
            DownloadFileCommand = new AsyncCommand(DownloadFileAsync);

            //Reward Video
            async void RewardedVideo(object sender, MTEventArgs args)
            {
                await DownloadAsync();
            }

            //Interstitial ad
            async void InterstitialClosed(object sender, EventArgs args)
            {
                await DownloadAsync();
            }
            // The ad callbacks continue the download after the user earns the reward or closes the
            // interstitial. DownloadAsync returns early if no compression has produced
            // FileDownload yet.
            CrossMTAdmob.Current.OnRewarded += RewardedVideo;
            CrossMTAdmob.Current.OnInterstitialClosed += InterstitialClosed;
        }


        public AsyncCommand NewFileCommand { get; set; }
        public AsyncCommand DownloadFileCommand { get; set; }

        /// <summary>
        /// One progress value serves both the upload and the download, so a single bar can show
        /// either phase.
        /// </summary>
        private int uploadPercentage;
        public int UploadPercentage {
            get => uploadPercentage;
            set => SetProperty(ref uploadPercentage, value);
        }

        /// <summary>
        /// Null until a compression succeeds. Each later compression replaces it.
        /// </summary>
        public FileDownloadModel FileDownload { get; set; }

        async Task StartAddNewFileAsync()
        {
            // A denied permission ends the flow before the picker opens.
            var permission = await PermissionService.RequestPermission(Permission.Storage);
            if (!permission)
            {
                await DialogService.ShowAlertAsync("Access denied. Try again", "External Storage Denied", "OK");
                return;
            }

            var fileData = await CrossFilePicker.Current.PickFile(new[] { "application/pdf" });
            // A null pick ends the flow quietly, with no message.
            if (fileData == null)
                return;

            MessagingCenter.Send(this, Utils.Constants.MessageKeys.FilePicked);
            await UploadFile(fileData);
        }

        async Task UploadFile(FileData file)
        {
            MessagingCenter.Send(this, Utils.Constants.MessageKeys.StartUpload, file);

            var bytes = file.DataArray;
            // A fresh GUID name keeps uploads apart. The picked file name is kept only for the
            // local copy.
            var destinationBlobName = $"{Guid.NewGuid()}.pdf";
            var blobUri = await FirebaseStorageService.AddFile(destinationBlobName, bytes, percentage => { UploadPercentage = percentage; });
            // A null or empty URI counts as a failed upload. The progress reset below is then
            // skipped.
            if (string.IsNullOrEmpty(blobUri))
            {
                await DialogService.ShowAlertAsync("Upload failed. Try again", "Upload Failed", "OK");
                return;
            }
            UploadPercentage = 0;

            MessagingCenter.Send(this, Utils.Constants.MessageKeys.EndUpload);
            await ProcessFile(file.FileName, blobUri);
        }

        async Task ProcessFile(string fileName, string blobUri)
        {
            MessagingCenter.Send(this, Utils.Constants.MessageKeys.StartProcess, blobUri);
            // The second argument is true for non-pro users and false for pro users.
            var compressPdfModel = await AlphaService.CompressPdf(blobUri, !Settings.IsProVersion);
            if (compressPdfModel == null)
            {
                await DialogService.ShowAlertAsync("Compression failed. Try again", "Compression Failed", "OK");
                return;
            }
            MessagingCenter.Send(this, Utils.Constants.MessageKeys.EndProcess, compressPdfModel);

            // Uses the normal compression size, and carries the original size through to the
            // library entry.
            FileDownload = new FileDownloadModel
            {
                FileName = fileName,
                FileUri = compressPdfModel.FileUrl,
                FileSize = compressPdfModel.NormalCompressSize,
                OriginalFileSize = compressPdfModel.OriginalSize
            };

            // Pro users download straight away. Other users wait for DownloadFileCommand.
            if (Settings.IsProVersion)
                await DownloadFileAsync();
        }

        async Task DownloadFileAsync()
        {
            // The cases are tried in order. A loaded rewarded video is shown first, and its
            // OnRewarded handler does the download. Otherwise a loaded interstitial is shown, and
            // the download runs when it closes. If neither ad is ready, both are requested for
            // next time and the download goes ahead without an ad.
            if (Settings.IsProVersion)
                await DownloadAsync();

            else if (CrossMTAdmob.Current.IsRewardedVideoLoaded())
                CrossMTAdmob.Current.ShowRewardedVideo();

            else if (CrossMTAdmob.Current.IsInterstitialLoaded())
                CrossMTAdmob.Current.ShowInterstitial();

            else
            {
                CrossMTAdmob.Current.LoadInterstitial(Utils.Constants.AdmobId.AdsInterstitial);
                CrossMTAdmob.Current.LoadRewardedVideo(Utils.Constants.AdmobId.AdsRewarded);

                await DownloadAsync();
            }
        }

        async Task DownloadAsync()
        {
            if (FileDownload == null)
                return;

            MessagingCenter.Send(this, Utils.Constants.MessageKeys.StartDownload, FileDownload);
            var progress = new Progress<DownloadBytesProgress>();
            progress.ProgressChanged += (sender, args) =>
            {
                UploadPercentage = args.PercentComplete;
            };

            var bytes = await FirebaseStorageService.DownloadFile(FileDownload.FileUri, progress);
            // An empty byte array counts as a failed download, and no file is written.
            if (bytes.Length == 0)
            {
                await DialogService.ShowAlertAsync("Download failed. Try again", "Download Failed", "OK");
                return;
            }

            // GetFileName drops any folder part of the picked name. CreateLocalFile picks a name
            // that is not already taken.
            var tempFile = CreateLocalFile(System.IO.Path.GetFileName(FileDownload.FileName));
            System.IO.File.WriteAllBytes(tempFile, bytes);

            // The bytes are parsed as a PDF only to read the page count for the library entry, and
            // the document is disposed afterwards.
            using (var document = new PdfLoadedDocument(new System.IO.MemoryStream(bytes)))
            {
                Settings.AddFile(new FileItemModel
                {
                    FileName = System.IO.Path.GetFileName(tempFile),
                    FilePath = tempFile,
                    CompressedFileSize = bytes.Length,
                    OriginalFileSize = FileDownload.OriginalFileSize,
                    PageCount = document.PageCount,
                    CreatedDate = DateTime.Now
                });
                //Load library files
                MessagingCenter.Send<object>(this, Constants.MessageKeys.ReloadLibrary);
            }

            // Sent only after the file has been saved and recorded.
            MessagingCenter.Send(this, Utils.Constants.MessageKeys.EndDownload, FileDownload);
        }

        /// <summary>
        /// Adds a counter until the path is free. For example, if "report.pdf" exists it tries
        /// "report (1).pdf", then "report (2).pdf". The suffixed names always end in .pdf.
        /// </summary>
        string CreateLocalFile(string fileName)
        {
            var appData = FileSystem.AppDataDirectory;
            var file = System.IO.Path.Combine(appData, fileName);

            var i = 1;
            while (System.IO.File.Exists(file))
            {
                file = System.IO.Path.Combine(appData,
                    System.IO.Path.GetFileNameWithoutExtension(fileName) + $" ({i++}).pdf");
            }

            return file;
        }


        async Task NewFileAsync()
        {
            await StartAddNewFileAsync();
        }
    }
}
