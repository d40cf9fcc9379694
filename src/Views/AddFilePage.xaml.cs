/*
 * Moves one page through picking, uploading, compressing and downloading a PDF, driven by
 * MessagingCenter messages from AddFileViewModel. The constructor first applies the stored pro
 * status and then subscribes one handler per stage. Two panels share the screen: FilePicked shows
 * slMain, while EndDownload and a pro status show slEmpty instead. Each stage handler sets the
 * progress bar mode, status text, percentage label and result panel itself, so a stage's look
 * doesn't depend on which message came before it.
 */
using CompressPDF.Models;
using CompressPDF.Utils;
using CompressPDF.ViewModels;
using Plugin.FilePicker.Abstractions;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CompressPDF.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddFilePage : ContentPage
    {
        public AddFilePage()
        {
            this.InitializeComponent();
            // Runs before any subscription, so a user already stored as pro loses the Purchase
            // item and sees the empty panel as soon as the page opens.
            this.UpdateUI();
            // Ask MainViewModel to call Page UpdateUI when IsPro changed
            MessagingCenter.Subscribe<MainViewModel>(this, "ProPurchased",
                                                     (m) =>
                                                     {
                                                         // result of pro purchase
                                                         this.UpdateUI();
                                                     }
            );

            // Both purchase messages lead to UpdateUI, which acts only while Settings.IsProVersion
            // is true and never puts the Purchase item back.
            MessagingCenter.Subscribe<MainViewModel>(this, "PurchasedLoaded",
                                                    (m) =>
                                                    {
                                                        // result of purchased loaded
                                                        this.UpdateUI();
                                                    }
            );

            // Each subscription names a sender type and argument type, so a message with the same
            // text but a different sender or payload type doesn't reach these handlers.
            MessagingCenter.Subscribe<AddFileViewModel>(this, "FilePicked", this.FilePicked);
            MessagingCenter.Subscribe<AddFileViewModel, FileData>(this, "StartUpload", this.StartUpload);
            MessagingCenter.Subscribe<AddFileViewModel, string>(this, "StartProcess", this.StartProcess);
            MessagingCenter.Subscribe<AddFileViewModel, CompressPdfModel>(this, "EndProcess", this.EndProcess);
            MessagingCenter.Subscribe<AddFileViewModel, FileDownloadModel>(this, "StartDownload", this.StartDownload);
            MessagingCenter.Subscribe<AddFileViewModel, FileDownloadModel>(this, "EndDownload", this.EndDownload);
        }

        private void FilePicked(AddFileViewModel viewModel)
        {
            HideEmptyPanel();
        }

        private void StartUpload(AddFileViewModel viewModel, FileData fileData)
        {
            lblFileName.Text = fileData.FileName;
            // The raw byte count from LongLength is turned into display text by the ToDisplaySize
            // extension.
            lblFileSize.Text = fileData.DataArray.LongLength.ToDisplaySize();

            // Upload uses determinate mode with the percentage label shown, and the previous
            // result panel is hidden.
            sfProgressBar.IsIndeterminate = false;
            lblProgressStatus.Text = "File is uploading...";

            lblProgressPercentage.IsVisible = true;
            slResult.IsVisible = false;
        }

        private void StartProcess(AddFileViewModel viewModel, string blobUri)
        {
            // Compression runs with an indeterminate bar and no percentage; the blob URI argument
            // isn't used here.
            sfProgressBar.IsIndeterminate = true;
            lblProgressStatus.Text = "File is compressing...";
            lblProgressPercentage.IsVisible = false;
            slResult.IsVisible = false;
        }

        private void EndProcess(AddFileViewModel viewModel, CompressPdfModel model)
        {
            sfProgressBar.IsIndeterminate = false;
            lblProgressStatus.Text = "File is compressed";

            slResult.IsVisible = true;
            // Example: original 500, best 500 gives the already-optimized text; original 1000,
            // best 300, normal 600 gives the upgrade offer; best equal to normal, or larger than
            // it, falls to the plain message.
            if (model.OriginalSize <= model.BestCompressSize)
            {
                lblResult.Text = $"Hey! Your file aready optimzed";
            }
            else if (model.BestCompressSize < model.NormalCompressSize)
            {
                lblResult.Text =
                    $"Your file is compressed to <b>{model.NormalCompressSize.ToDisplaySize()}</b><br/><br/>" +
                    $"Upgrade to <b>PRO version</b><br/> to compress up to <b>{model.BestCompressSize.ToDisplaySize()}</b>";
            }
            else
            {
                lblResult.Text = $"Your file is compressed to <b>{model.NormalCompressSize.ToDisplaySize()}</b>";
            }

            // When Global.ProVersion is null, the price is empty and the button reads "GO TO PRO
            // ()".
            btnUpgrade.Text = $"GO TO PRO ({Global.ProVersion?.LocalizedPrice})";
            // The download label shows the normal compressed size in every branch above.
            lblDownload.Text = $"DOWNLOAD ({model.NormalCompressSize.ToDisplaySize()})";
        }

        private void StartDownload(AddFileViewModel viewModel, FileDownloadModel model)
        {
            sfProgressBar.IsIndeterminate = false;
            lblProgressStatus.Text = "File is downloading...";
            lblProgressPercentage.IsVisible = true;
            slResult.IsVisible = false;
        }

        private void EndDownload(AddFileViewModel viewModel, FileDownloadModel model)
        {
            // After a download the page goes back to the empty panel, ready for another file.
            this.ShowEmptyPanel();
        }

        private void HideEmptyPanel()
        {
            this.slMain.IsVisible = true;
            this.slEmpty.IsVisible = false;
        }

        private void ShowEmptyPanel()
        {
            this.slMain.IsVisible = false;
            this.slEmpty.IsVisible = true;
        }

        /// <summary>
        /// Only the first toolbar item is compared with "Purchase", so the removal is done at most
        /// once for each item that reaches index 0 with that text.
        /// </summary>
        private void UpdateUI()
        {
            // Remove Purchase menu when IsPro = true
            if (Settings.IsProVersion)
            {
                // remove Purchase menu
                if (this.ToolbarItems[0].Text == "Purchase")
                    this.ToolbarItems.RemoveAt(0);

                // show empty layout when compress file
                this.ShowEmptyPanel();
            }

        }
    }
}
