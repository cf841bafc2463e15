/*
 * Maps a (continent, position within continent) pair, stored as a Vector2, to a country ID and
 * back, and turns continents into localized names. initializeCountries must run before convert or
 * the reverse lookups see any entries. The reverse lookups scan the whole dictionary for the first
 * entry with the given value and return its y or x part.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

public static class countriesUtilities
{
	/// <summary>
	/// Enum values 0 to 4 match the x part of the table keys, so casting a member to int gives the
	/// key's first coordinate.
	/// </summary>
	public enum continent{Africa, America, Asia, Europa, Oceania};
	/// <summary>
	/// Key x is the continent and y the country's position within it; whole-number floats compare
	/// exactly, so keys built from integers look up reliably.
	/// </summary>
	public static Dictionary<Vector2, int> countriesMatrixToInt = new Dictionary<Vector2, int>();

	static bool isInitialized = false;
	/// <summary>
	/// Uses the enum member's name as the localization key; a value outside the enum returns an
	/// empty string.
	/// </summary>
	public static string continentToString(continent continentSel)
	{
		switch (continentSel) 
		{
		case continent.Africa:
			return LanguageManager.Instance.GetTextValue ("Africa");
		case continent.America:
			return LanguageManager.Instance.GetTextValue ("America");
		case continent.Asia:
			return LanguageManager.Instance.GetTextValue ("Asia");
		case continent.Oceania:
			return LanguageManager.Instance.GetTextValue ("Oceania");
		case continent.Europa:
			return LanguageManager.Instance.GetTextValue ("Europa");
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// The flag stops a second call from re-adding keys, which Dictionary.Add would reject with an
	/// exception. The table holds 7 African, 15 American, 6 Asian, 23 European and 1 Oceanian
	/// entries.
	/// </summary>
	public static void initializeCountries()
	{
		if (isInitialized)
			return;
		//Africa
		countriesMatrixToInt.Add (new Vector2 (0, 0), 34);
		countriesMatrixToInt.Add (new Vector2 (0, 1), 11);
		countriesMatrixToInt.Add (new Vector2 (0, 2), 47);
		countriesMatrixToInt.Add (new Vector2 (0, 3), 18);
		countriesMatrixToInt.Add (new Vector2 (0, 4), 20);
		countriesMatrixToInt.Add (new Vector2 (0, 5), 26);
		countriesMatrixToInt.Add (new Vector2 (0, 6), 30);

		//America
		countriesMatrixToInt.Add (new Vector2 (1, 0), 2);
		countriesMatrixToInt.Add (new Vector2 (1, 1), 32);
		countriesMatrixToInt.Add (new Vector2 (1, 2), 5);
		countriesMatrixToInt.Add (new Vector2 (1, 3), 33);
		countriesMatrixToInt.Add (new Vector2 (1, 4), 44);
		countriesMatrixToInt.Add (new Vector2 (1, 5), 6);
		countriesMatrixToInt.Add (new Vector2 (1, 6), 8);
		countriesMatrixToInt.Add (new Vector2 (1, 7), 46);
		countriesMatrixToInt.Add (new Vector2 (1, 8), 39);
		countriesMatrixToInt.Add (new Vector2 (1, 9), 19);
		countriesMatrixToInt.Add (new Vector2 (1, 10), 21);
		countriesMatrixToInt.Add (new Vector2 (1, 11), 22);
		countriesMatrixToInt.Add (new Vector2 (1, 12), 31);
		countriesMatrixToInt.Add (new Vector2 (1, 13), 50);
		countriesMatrixToInt.Add (new Vector2 (1, 14), 41);

		//Asia
		countriesMatrixToInt.Add (new Vector2 (2, 0), 1);
		countriesMatrixToInt.Add (new Vector2 (2, 1), 45);
		countriesMatrixToInt.Add (new Vector2 (2, 2), 7);
		countriesMatrixToInt.Add (new Vector2 (2, 3), 35);
		countriesMatrixToInt.Add (new Vector2 (2, 4), 15);
		countriesMatrixToInt.Add (new Vector2 (2, 5), 17);

		//Europe
		countriesMatrixToInt.Add (new Vector2 (3, 0), 0);
		countriesMatrixToInt.Add (new Vector2 (3, 1), 42);
		countriesMatrixToInt.Add (new Vector2 (3, 2), 4);
		countriesMatrixToInt.Add (new Vector2 (3, 3), 43);
		countriesMatrixToInt.Add (new Vector2 (3, 4), 9);
		countriesMatrixToInt.Add (new Vector2(3, 5), 10);
		countriesMatrixToInt.Add (new Vector2(3, 6), 12);
		countriesMatrixToInt.Add (new Vector2(3, 7), 13);
		countriesMatrixToInt.Add (new Vector2(3, 8), 37);
		countriesMatrixToInt.Add (new Vector2(3, 9), 38);
		countriesMatrixToInt.Add (new Vector2(3, 10), 48);
		countriesMatrixToInt.Add (new Vector2(3, 11), 14);
		countriesMatrixToInt.Add (new Vector2(3, 12), 49);
		countriesMatrixToInt.Add (new Vector2(3, 13), 16);
		countriesMatrixToInt.Add (new Vector2(3, 14), 36);
		countriesMatrixToInt.Add (new Vector2(3, 15), 23);
		countriesMatrixToInt.Add (new Vector2(3, 16), 24);
		countriesMatrixToInt.Add (new Vector2(3, 17), 40);
		countriesMatrixToInt.Add (new Vector2(3, 18), 25);
		countriesMatrixToInt.Add (new Vector2(3, 19), 27);
		countriesMatrixToInt.Add (new Vector2(3, 20), 28);
		countriesMatrixToInt.Add (new Vector2(3, 21), 29);
		countriesMatrixToInt.Add (new Vector2(3, 22), 51);

		//Oceania
		countriesMatrixToInt.Add (new Vector2(4, 0), 3);

		isInitialized = true;
	}
	
	/// <summary>
	/// Throws KeyNotFoundException for a pair not in the table, including before initialization.
	/// </summary>
	static public int convert(Vector2 vect)
	{
		return countriesMatrixToInt[vect];
	}

	/// <summary>
	/// Returns the position within the continent: ID 47 is stored at (0, 2), so the result is 2. An
	/// ID not in the table gives 0, which cannot be told apart from position 0.
	/// </summary>
	static public int getCountryByContinent(int ID)
	{
		int res = -1;
		if (countriesMatrixToInt.ContainsValue (ID)) {
			foreach (KeyValuePair<Vector2, int> entry in countriesMatrixToInt) {
				if (entry.Value == ID) {
					res = Mathf.FloorToInt (entry.Key.y);
					break;
				}
			}
		} else {
			res = 0;
		}
		return res;
	}

	/// <summary>
	/// Same scan, returning the continent index instead: ID 47 gives 0, Africa. Unknown IDs also
	/// give 0.
	/// </summary>
	static public int getContinentByID(int ID)
	{
		int res = -1;
		if (countriesMatrixToInt.ContainsValue (ID)) {
			foreach (KeyValuePair<Vector2, int> entry in countriesMatrixToInt)
			{
				if(entry.Value == ID)
				{
					res = Mathf.FloorToInt (entry.Key.x);
					break;
				}
			}
		} else {
			res = 0;
		}
		return res;
	}
}
