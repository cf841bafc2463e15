/*
 * Builds an ID-indexed table of country assets from Resources and makes sure both teams in the
 * shared matchData have a country. Each asset sits at the index equal to its ID, so selectByID is
 * a plain array lookup, and continent/position lookups go through the countriesUtilities table
 * first. It also fills the shared worldCupData grid, placing a given country first and drawing the
 * rest at random without repeats.
 */
using System.Collections.Generic;
using UnityEngine;

public class countriesMenuManager : MonoBehaviour 
{
	public ScriptableCountry[] countries;
	public ScriptableCountry defaultCountryHome;
	public ScriptableCountry defaultCountryAway;

	public bool randomAway;
	public bool randomHome;

	void Awake()
	{
		ScriptableCountry[] loaded = Resources.LoadAll<ScriptableCountry> ("Countries");
		int maxIndex = 0;

		for (int i = 0; i < loaded.Length; i++) 
		{
			if(loaded [i].ID > maxIndex)
				maxIndex = loaded [i].ID;
		}

		// Sized by the highest ID rather than the asset count: IDs 0, 1 and 3 give a length-4
		// array whose slot 2 stays null.
		countries = new ScriptableCountry[(maxIndex) + 1];
		for (int i = 0; i < loaded.Length; i++) 
		{
			countries [loaded [i].ID] = loaded [i];
		}

		//Check if there's a selected country
		if(Singleton<matchData>.Instance.awayTeam.country == null
			&& !randomAway)
		{
			// A country that is already set is kept; only a null one gets the default.
			Singleton<matchData>.Instance.awayTeam.country = defaultCountryAway;
		}
		else if(Singleton<matchData>.Instance.awayTeam.country == null
			&& randomAway)
		{
			// Random.Range with ints excludes the upper bound, so n runs from 0 to
			// countries.Length - 1.
			int n = Random.Range (0, countries.Length);
			Singleton<matchData>.Instance.awayTeam.country = countries [n];
		}

		if(Singleton<matchData>.Instance.homeTeam.country == null
			&& !randomHome)
		{
			Singleton<matchData>.Instance.homeTeam.country = defaultCountryHome;
		}
		else if(Singleton<matchData>.Instance.homeTeam.country == null
			&& randomHome)
		{
			int n = Random.Range (0, countries.Length);
			Singleton<matchData>.Instance.homeTeam.country = countries [n];
		}
    }

	public ScriptableCountry selectByID(int ID)
	{
        return countries [ID];
	}

	/// <summary>
	/// Needs countriesUtilities.initializeCountries to have run, and an unknown pair makes the
	/// lookup throw. For example, Asia with position 0 maps key (2, 0) to ID 1.
	/// </summary>
	public ScriptableCountry selectByContinentAndCountry(countriesUtilities.continent continent, int country)
	{
		return selectByID (countriesUtilities.convert(new Vector2((int)continent, country)));
	}

	public int countriesCount(countriesUtilities.continent continent)
	{
		int res = 0;
		for (int i = 0; i < countries.Length; i++) 
		{
			if(countries [i].continent == continent)
				res++;
		}

		return res;
	}

    /// <summary>
    /// Array length, which is one more than the highest loaded ID.
    /// </summary>
    public int getMaxID()
    {
        return countries.Length;
    }

    public void initializeCountriesWorldCup(ScriptableCountry firstCountry)
    {
        worldCupData.countryState newState = new worldCupData.countryState();
        newState.win = 0;
        newState.looses = 0;
        newState.draw = 0;

        newState.country = firstCountry;

        // Row 0 is created here so the loop below can skip re-creating it and keep the first
        // country at [0][0].
        Singleton<worldCupData>.Instance.countries[0] = new worldCupData.array1d();
        Singleton<worldCupData>.Instance.countries[0].row[0] = newState;

        // Indices of every other country. Each draw removes its pick, so no country fills two
        // cells, and there must be at least as many entries as remaining cells.
        List<int> posibles = new List<int>();
        for(int i = 0; i < countries.Length; i++)
        {
            if (countries[i] != firstCountry)
                posibles.Add(i);
        }

        for (int i = 0; i < Singleton<worldCupData>.Instance.countries.Length; i++)
        {
            if(i != 0)
            Singleton<worldCupData>.Instance.countries[i] = new worldCupData.array1d();

            for (int j = 0; j < Singleton<worldCupData>.Instance.countries[i].row.Length; j++)
            {
                if (i != 0 || j != 0)
                {
                    worldCupData.countryState auxState = new worldCupData.countryState();
                    auxState.win = 0;
                    auxState.looses = 0;
                    auxState.draw = 0;

                    int rand = Random.Range(0, posibles.Count);
                    auxState.country = countries[posibles[rand]];
                    posibles.Remove(posibles[rand]);

                    Singleton<worldCupData>.Instance.countries[i].row[j] = auxState;
                }
            }
        }
    }
}
