/*
 * Backs the options popup for one file, with email, share and delete entries. A tap closes the
 * popup and runs the chosen action on CurrentFile. Delete removes the file from disk and from the
 * stored list, then sends ReloadLibrary so the library refreshes. Each action catches exceptions
 * and shows a toast instead.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using CompressPDF.Models;
using CompressPDF.Utils;
using MvvmHelpers;
using MvvmHelpers.Commands;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;

namespace CompressPDF.ViewModels
{
    public class FileOptionViewModel : Base.AlphaViewModel
    {
        public AsyncCommand<ItemTappedEventArgs> OptionTapCommand { get; set; }

        public ObservableRangeCollection<FileOptionModel> Options { get; set; }
        /// <summary>
        /// Every action returns without doing anything while this is null.
        /// </summary>
        public FileItemModel CurrentFile { get; set; }

        public FileOptionViewModel()
        {
            // Each entry's ActionType decides which handler OptionTapAsync calls.
            var options = new ObservableRangeCollection<FileOptionModel> {
                new FileOptionModel
                {
                    ActionType = ActionType.Email,
                    Icon = "\uF1F0",
                    IconColor = Color.Black,
                    Name = "Email File",
                    NameColor = Color.Black,
                    ShowSeparator = false
                },
                new FileOptionModel
                {
                    ActionType = ActionType.Share,
                    Icon = "櫓",
                    IconColor = Color.Black,
                    Name = "Share File",
                    NameColor = Color.Black,
                    ShowSeparator = false
                },
                new FileOptionModel
                {
                    ActionType = ActionType.Delete,
                    Icon = "罹",
                    IconColor = Color.Red,
                    Name = "Delete",
                    NameColor = Color.Red,
                    ShowSeparator = false
                },
            };
            Options = options;

            OptionTapCommand = new AsyncCommand<ItemTappedEventArgs>(OptionTapAsync);
        }

        async Task OptionTapAsync(ItemTappedEventArgs o)
        {
            // The popup is closed first, even for taps that turn out not to be on a record.
            await PopupNavigation.Instance.PopAsync();

            // Taps on anything other than a record item end here.
            if (o.ItemType != ItemType.Record)
                return;

            if (!(o.ItemData is FileOptionModel options))
                return;

            switch (options.ActionType)
            {
                case ActionType.Email:
                    await EmailFile();
                    break;
                case ActionType.Share:
                    await ShareFile();
                    break;
                case ActionType.Delete:
                    await DeleteFile();
                    break;
            }
        }

        async Task EmailFile()
        {
            if (CurrentFile == null)
                return;

            try
            {
                // The HTML body adds a store link built from the package name and the app name.
                // The file goes as an attachment.
                var message = new EmailMessage
                {
                    Subject = CurrentFile.FileName,
                    BodyFormat = EmailBodyFormat.Html,
                    Body = $"<br/><br/><br/>___<br/>Compressed and sent by <a href='https://play.google.com/store/apps/details?id={AppInfo.PackageName}'>{AppInfo.Name}</a>"
                };
                message.Attachments.Add(new EmailAttachment(CurrentFile.FilePath));

                await Xamarin.Essentials.Email.ComposeAsync(message);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                DialogService.ShowToast("Failed to email file. Please try again.", 5000);
            }
        }

        async Task ShareFile()
        {
            if (CurrentFile == null)
                return;

            try
            {
                await Share.RequestAsync(new ShareFileRequest
                {
                    Title = "Share File",
                    File = new ShareFile(CurrentFile.FilePath)
                });
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                DialogService.ShowToast("Failed to share file. Please try again.", 5000);
            }
        }

        async Task DeleteFile()
        {
            if (CurrentFile == null)
                return;

            try
            {
                // Declining the prompt leaves both the file and the list entry in place.
                var confirm = await DialogService.ShowConfirmAsync("Are you sure you want to delete this file?", "Delete", "Yes", "No");
                if (!confirm)
                    return;

                // A file already missing from disk is allowed, so its stored entry is still
                // removed.
                if (System.IO.File.Exists(CurrentFile.FilePath))
                {
                    System.IO.File.Delete(CurrentFile.FilePath);
                }

                Settings.RemoveFile(CurrentFile);
                //Load library files
                MessagingCenter.Send<object>(this, Constants.MessageKeys.ReloadLibrary);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
                DialogService.ShowToast("Failed to delete file. Please try again.", 5000);
            }
        }

    }
}
