/*
 * Small file helpers: making sure a target file's folder exists, saving and loading objects as
 * JSON through string extension methods, and collecting every file path under a folder tree.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Gravity
{
	public static class FileUtility
	{
		public static void PrepareOutputPath(string path)
		{
			string directoryName = Path.GetDirectoryName(path);
			// A bare file name such as "save.json" has no folder part, so there is nothing to
			// create.
			if (string.IsNullOrEmpty(directoryName))
			{
				return;
			}
			if (!Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}
		}

		public static T LoadFromJson<T>(string path)
		{
			return File.ReadAllText(path).FromJson<T>();
		}

		public static void SaveToJson(object obj, string path)
		{
			PrepareOutputPath(path);
			// Indented output, with enums written as their names rather than numbers.
			string json = obj.ToJson(Formatting.Indented, new StringEnumConverter());
			File.WriteAllText(path, json);
		}

		public static void GetFileListFromDirectory(string targetDirectory, List<string> fileList)
		{
			string[] files = Directory.GetFiles(targetDirectory);
			foreach (string file in files)
			{
				// Skips paths already in the list, so the same list can be filled from several
				// roots without duplicates.
				if (!fileList.Contains(file))
				{
					fileList.Add(file);
				}
			}
			string[] directories = Directory.GetDirectories(targetDirectory);
			foreach (string folder in directories)
			{
				// Recurses depth-first into each subfolder.
				GetFileListFromDirectory(folder, fileList);
			}
		}
	}
}
