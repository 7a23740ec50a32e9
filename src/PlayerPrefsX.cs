/*
 * Keeps int arrays and colours in PlayerPrefs as comma-separated strings (colour channels r, g, b,
 * a in the invariant culture) and reads them back by splitting on commas. Each getter passes null
 * as GetString's default, so a null result marks a key that was never saved.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Arrays and colours kept in PlayerPrefs as strings.
/// </summary>
public static class PlayerPrefsX
{
	public static bool SetIntArray (string key, int[] intArray)
	{
		PlayerPrefs.SetString (key, string.Join (",", intArray));
		return true;
	}

	/// <summary>
	/// A missing key gives defaultSize entries of defaultValue.
	/// </summary>
	public static int[] GetIntArray (string key, int defaultValue, int defaultSize)
	{
		string saved = PlayerPrefs.GetString (key, null);
		if (saved == null) {
			int[] filled = new int[defaultSize];
			for (int i = 0; i < defaultSize; i++)
				filled[i] = defaultValue;
			return filled;
		}
		// An empty array is saved as an empty string, and Split would turn that into one empty
		// part that int.Parse rejects, so it comes back as an empty array.
		return saved.Length == 0 ? new int[0] : Array.ConvertAll (saved.Split (','), int.Parse);
	}

	public static bool SetColor (string key, Color color)
	{
		PlayerPrefs.SetString (key, string.Join (",", new[] { color.r, color.g, color.b, color.a }.Select (v => v.ToString (CultureInfo.InvariantCulture))));
		return true;
	}

	public static Color GetColor (string key, Color defaultValue)
	{
		string saved = PlayerPrefs.GetString (key, null);
		if (saved == null)
			return defaultValue;
		float[] v = Array.ConvertAll (saved.Split (','), s => float.Parse (s, CultureInfo.InvariantCulture));
		return new Color (v[0], v[1], v[2], v[3]);
	}
}
