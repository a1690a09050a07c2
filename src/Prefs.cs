using Newtonsoft.Json;
using UnityEngine;

// Objects kept as JSON strings in PlayerPrefs.
public static class Prefs
{
	public static void SaveJson<T> (string key, T value)
	{
		PlayerPrefs.SetString (key, JsonConvert.SerializeObject (value));
	}

	public static T LoadJson<T> (string key)
	{
		return JsonConvert.DeserializeObject<T> (PlayerPrefs.GetString (key));
	}
}
