/*
 * Persists the pro flag and the library of compressed files in Preferences, with the list stored
 * as one JSON string.
 */
using System.Collections.Generic;
using CompressPDF.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace CompressPDF.Utils
{
	public class Settings
	{
		public static bool IsProVersion
		{
			get => Preferences.Get(nameof(IsProVersion), false);
			set => Preferences.Set(nameof(IsProVersion), value);
		}

        public static List<FileItemModel> AllFiles
        {
            // Each read deserializes a new list, and an empty list is used when nothing is stored.
            // Changes to the returned list are kept only if the list is assigned back.
            get => JsonConvert.DeserializeObject<List<FileItemModel>>(Preferences.Get(nameof(AllFiles), JsonConvert.SerializeObject(new List<FileItemModel>())));
            set => Preferences.Set(nameof(AllFiles), JsonConvert.SerializeObject(value));
        }

        /// <summary>
        /// Reads the list, appends the file and writes the whole list back, because AllFiles hands
        /// out a copy.
        /// </summary>
        public static void AddFile(FileItemModel file)
        {
            var allFiles = AllFiles;
            allFiles.Add(file);
            AllFiles = allFiles;
        }

        public static void RemoveFile(FileItemModel file)
        {
            var allFiles = AllFiles;
            allFiles.Remove(file);
            AllFiles = allFiles;
        }
    }
}
