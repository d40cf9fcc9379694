/*
 * Shows the stored compressed files newest first and lets the user open, manage or clear them. The
 * list is reloaded from Settings when the page appears, after Clear All, and whenever a
 * ReloadLibrary message arrives from the add-file or file-options view models.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CompressPDF.Models;
using CompressPDF.Utils;
using CompressPDF.ViewModels.Base;
using CompressPDF.Views;
using MvvmHelpers;
using MvvmHelpers.Commands;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using Xamarin.Essentials;
using Xamarin.Forms;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;

namespace CompressPDF.ViewModels
{
    public class LibraryViewModel : MainViewModel , IHandlePageAppearing
    {
        public LibraryViewModel()
        {
            ClearAllCommand = new AsyncCommand(ClearAllAsync);
            FileTapCommand = new AsyncCommand<ItemTappedEventArgs>(FileTapAsync);
            FileOptionTapCommand = new AsyncCommand<FileItemModel>(FileOptionTapAsync);

            // Subscribes with sender type object to match the Send<object> calls, because
            // MessagingCenter delivers only when the sender types match.
            MessagingCenter.Subscribe<object>(this, Constants.MessageKeys.ReloadLibrary, async _ =>
            {
                await LoadFiles();
            });
        }

        public AsyncCommand ClearAllCommand { get; set; }
        public AsyncCommand<ItemTappedEventArgs> FileTapCommand { get; set; }
        public AsyncCommand<FileItemModel> FileOptionTapCommand { get; set; }
        

        private ObservableRangeCollection<FileItemModel> allFiles;
        public ObservableRangeCollection<FileItemModel> AllFiles {
            get => allFiles;
            set => SetProperty(ref allFiles, value);
        }

        async Task ClearAllAsync()
        {

            var confirm = await DialogService.ShowConfirmAsync("Are you sure you want to clear all files?", "Clear All", "Yes", "No");
            if (!confirm)
                return;

            // A failed delete is skipped so the remaining files are still tried. The stored list
            // is cleared either way.
            foreach (var file in Settings.AllFiles)
            {
                try
                {
                    if (System.IO.File.Exists(file.FilePath))
                    {
                        System.IO.File.Delete(file.FilePath);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            }

            Settings.AllFiles = new System.Collections.Generic.List<FileItemModel>();
            await LoadFiles();
        }


        async Task FileTapAsync(ItemTappedEventArgs args)
        {
            if (args.ItemType != ItemType.Record)
                return;

            if (!(args.ItemData is FileItemModel model))
                return;

            // Hands the file to the platform to open in whatever app handles it.
            await Launcher.OpenAsync(new OpenFileRequest
            {
                File = new ReadOnlyFile(model.FilePath)
            });
        }

        async Task FileOptionTapAsync(FileItemModel o)
        {
            // The popup page receives the tapped file.
            var page = new FileOptionPage(o);
            await PopupNavigation.Instance.PushAsync(page);
        }

        public async Task OnPageAppearingAsync(VisualElement page)
        {
            try
            {
                // The finally block hides the progress popup even if loading throws.
                await ShowProgressBar();
                await LoadFiles();
            }
            finally
            {
                await HideProgressBar();
            }
        }

        public async Task LoadFiles()
        {
            // Deserializing and sorting run on a worker thread. A new collection replaces the old
            // one instead of being edited in place.
            await Task.Run(() =>
            {
                AllFiles = new ObservableRangeCollection<FileItemModel>(
                    Settings.AllFiles.OrderByDescending(f => f.CreatedDate));
            });
        }
    }
}
