/*
 * Stores the app's enable state in a text file named Data, under a SaveData folder whose root is
 * chosen by SavePath. Save either serializes the current state through the shared serializer or
 * writes a given string. Load reads the file back and passes it to the shared deserializer. The
 * file helpers take an optional profile, which becomes a subfolder.
 */
using System.IO;
using Sirenix.OdinInspector;
using UnityEngine;
using Utils;

namespace NorveZo.Systems.Save
{
	public class SaveSystem : ISaveSystem
	{
		public enum ApplicationPath
		{
			DataPath,
			PersistentDataPath,
			StreamingAssetsPath
		}

		public ApplicationPath SavePath;
		public string StoragePath =>
			SavePath switch
			{
				ApplicationPath.DataPath => Application.dataPath + "/SaveData/",
				ApplicationPath.PersistentDataPath => Application.persistentDataPath + "/SaveData/",
				ApplicationPath.StreamingAssetsPath => Application.streamingAssetsPath + "/SaveData/",

				_ => ""
			};

		public void Save()
		{
			var saveToFile = SingletonScriptableObject<AppSystems>.Instance.Serializer.Serialize();
			WriteFile("Data", saveToFile);
		}

		public void Save(string data)
		{
			WriteFile("Data", data);
		}

		/// <summary>
		/// If the folder or file is missing, ReadFile returns null and that null is handed to
		/// Deserialize.
		/// </summary>
		public void Load()
		{
			var saveFromFile = ReadFile("Data");
			SingletonScriptableObject<AppSystems>.Instance.Deserializer.Deserialize(saveFromFile);
		}

		public string ReadFile(string fileName, string profile = null)
		{
			var profilePath = profile == null ? StoragePath : $"{StoragePath}/{profile}";
			var path = $"{profilePath}/{fileName}";
			// A missing folder is created on read, and null is returned at once, since no file can
			// be in it yet.
			if (!Directory.Exists(profilePath))
			{
				Directory.CreateDirectory(profilePath);
				return null;
			}

			if (!File.Exists(path)) return null;

			return File.ReadAllText(path);
		}

		public void WriteFile(string fileName, string data, string profile = null)
		{
			var profilePath = profile == null ? StoragePath : $"{StoragePath}/{profile}";
			// With no profile, the file is StoragePath plus "/Data". With profile p1, it is
			// StoragePath/p1/Data, and the p1 folder is created first if needed.
			var path = profile == null ? $"{StoragePath}/{fileName}" : $"{StoragePath}/{profile}/{fileName}";
			if (!Directory.Exists(profilePath))
			{
				Directory.CreateDirectory(profilePath);
			}

			File.WriteAllText(path, data);
		}

		public void DeleteFile(string fileName, string profile = null)
		{
			var path = profile == null ? $"{StoragePath}/{fileName}" : $"{StoragePath}/{profile}/{fileName}";
			var profilePath = profile == null ? StoragePath : $"{StoragePath}/{profile}";
			// Nothing happens if the folder or the file is missing.
			if (!Directory.Exists(profilePath)) return;

			if (File.Exists(path))
			{
				File.Delete(path);

				// With a profile, deleting the file also removes the whole profile folder
				// recursively, including any other files in it. Without a profile, only the file
				// is removed.
				if (profile != null) Directory.Delete(profilePath, true);
			}
		}
	}
}
