// Stand-in for Plugin.FilePicker (Xamarin.Plugin.FilePicker, not served here), the device's file picker:
// it asks the user for a file's path through the shown page; an empty answer or cancel is a cancelled pick.
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;
using Xamarin.Forms;

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static FilePickerImplementation Current { get; } = new FilePickerImplementation();
    }

    public class FilePickerImplementation
    {
        public async Task<FileData> PickFile(string[] allowedTypes = null)
        {
            var path = await Application.Current.MainPage.DisplayPromptAsync("Pick a file",
                $"Path of the file ({string.Join(", ", allowedTypes ?? new string[0])})");
            if (string.IsNullOrWhiteSpace(path))
                return null;

            return new FileData(Path.GetFileName(path), File.ReadAllBytes(path));
        }
    }
}

namespace Plugin.FilePicker.Abstractions
{
    public class FileData
    {
        public FileData(string fileName, byte[] dataArray)
        {
            FileName = fileName;
            DataArray = dataArray;
        }

        public string FileName { get; }
        public byte[] DataArray { get; }
    }
}
