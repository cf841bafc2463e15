using UnityEngine;

/// <summary>
/// The game's settings and counters, kept in a PrefData and written to prefSaver.sav by
/// PrefLoaderSaver when a caller asks to save.
/// </summary>
public class PrefsContainer : Singleton<PrefsContainer>
{
	private PrefData data;

	private PrefData Data
	{
		get
		{
			if (data == null)
			{
				data = PrefLoaderSaver.LoadData() ?? new PrefData();
			}

			return data;
		}
	}

	public int GetInt(string key, int def = 0)
	{
		int value;

		return Data.integers.TryGetValue(key, out value) ? value : def;
	}

	public void SetInt(string key, int value, bool save = false)
	{
		Data.integers[key] = value;

		if (save)
		{
			PrefLoaderSaver.SaveData(Data);
		}
	}
}
