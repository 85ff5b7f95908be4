/*
 * Loads the game's data tables: each path names one JSON file under Resources/Data (for example
 * "Common/ItemData" is Resources/Data/Common/ItemData.json), whose keys are the member names of
 * the container class it is read into.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Gravity
{
	public class DataManager
	{
		public static DataManager Instance { get; } = new DataManager();

		public T Load<T>(string path)
		{
			var asset = Resources.Load<TextAsset>("Data/" + path);
			if (asset == null)
			{
				Debug.LogErrorFormat("Data table {0} not found", path);
				return default(T);
			}
			return JsonConvert.DeserializeObject<T>(asset.text);
		}
	}
}
