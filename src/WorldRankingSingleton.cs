using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WorldRankingSingleton : Singleton<WorldRankingSingleton>
{    
    public List<int> sortedCountries = null;

    public WorldRankingData data;    

    public void Save()
    {
        WorldRankingLoaderSaver.SaveData(this.data);
    }

    public void Load()
    {
        this.data = WorldRankingLoaderSaver.LoadData();
    }

    /**
     * This methods starts the world rankings
     */
    public void Init(int myCountryID)
    {
        //Obtain the available Countries
        countriesMenuManager countryManager = GameObject.FindGameObjectWithTag("CountriesManager").GetComponent<countriesMenuManager>();
       
        //Instantiante the Data
        this.data = new WorldRankingData();        

        //Assign the Country ID to the Data
        this.data.selectedCountryID = myCountryID;

        //Obtain the current countries Assigned
        List<int> ids = new List<int>();
        
        //Add the Countries to the List to be removed
        for(int x = 0; x < countryManager.countries.Length; x ++)
        {
            // The player's country is left out here because Init places it at index 19.
            if(countryManager.countries[x].ID != myCountryID)
            {
                ids.Add(countryManager.countries[x].ID);
            }     
        }

        //We create the Rankings array
        data.rankingCountries = new WorldRankingData.RankingCountry[20];
        
        //We randomize one place for the rest of the rankings
        for(int i = 0; i < 19; i++)
        {
            // The integer Range excludes the upper bound, so pos is always a valid index. This
            // needs at least 19 other countries: with ids empty, ids[pos] throws.
            int pos = UnityEngine.Random.Range(0,ids.Count);
        
            //We add the rankings Country info
            data.rankingCountries[i] = new WorldRankingData.RankingCountry();
            data.rankingCountries[i].ID = ids[pos];
            data.rankingCountries[i].Win = 0;
            data.rankingCountries[i].Lose = 0;
            data.rankingCountries[i].Draw = 0;
        
            //We remove the selected Country
            ids.Remove(ids[pos]);
        }
        
        //We add the extra element
        data.rankingCountries[19] = new WorldRankingData.RankingCountry();
        // Index 19 is fixed for the player. CreateFixture and SimulatePartidos rely on it.
        data.rankingCountries[19].ID = myCountryID;
        data.rankingCountries[19].Win = 0;
        data.rankingCountries[19].Lose = 0;
        data.rankingCountries[19].Draw = 0;        
    }

    public void SimulatePartidos (int rondaID)
    {
        for(int i = 0; i < data.rondas[rondaID].partido.Length; i++)
        {
            // Matches with index 19 involve the player and are skipped. They are posted through
            // PostWin, PostLose and PostDraw instead.
            if (data.rondas[rondaID].partido[i].x!=19 && data.rondas[rondaID].partido[i].y!=19)
            {
                int winX, winY;
                // Each side gets 0 to 4. Equal values count as a draw.
                winX = UnityEngine.Random.Range(0, 5);   //es 5 entonces el valor se queda en el 4 máximo!
                winY = UnityEngine.Random.Range(0, 5);

                
                if (winX > winY)
                {
                    //x gana
                    this.data.rankingCountries[this.data.rondas[rondaID].partido[i].x].Win++;
                    this.data.rankingCountries[this.data.rondas[rondaID].partido[i].y].Lose++;
                }
                else if (winX < winY)
                {
                    //y gana
                    this.data.rankingCountries[this.data.rondas[rondaID].partido[i].x].Lose++;
                    this.data.rankingCountries[this.data.rondas[rondaID].partido[i].y].Win++;
                }
                else
                {
                    //empate 
                    this.data.rankingCountries[this.data.rondas[rondaID].partido[i].x].Draw++;
                    this.data.rankingCountries[this.data.rondas[rondaID].partido[i].y].Draw++;
                }
            }
        }
    }

    public void CreateFixture()
    {
        data.rondas = new WorldRankingData.array1d[19];

        int x = 0;
        int y = 18;

        for (int r = 0;r < data.rondas.Length ; r++)
        {
            data.rondas[r] = new WorldRankingData.array1d();
            for (int p = 0; p < data.rondas[r].partido.Length; p++)
            {
                // partido starts as all nulls, so this holds only at p == 0: both are null there,
                // and after that partido[0] is set. Every round's first match is against index 19.
                if (data.rondas[r].partido[p] == data.rondas[r].partido[0])
                {
                    data.rondas[r].partido[p] = new WorldRankingData.Partido(x, 19);
                }
                else
                {
                    data.rondas[r].partido[p] = new WorldRankingData.Partido(x, y);
                    // y counts down while x counts up, pairing opposite indices. Round 0 gives
                    // (0,19), (1,18), (2,17) … (9,10).
                    y--;
                    if (y<0)
                    {
                        y = 18;
                    }
                }
                // x runs through 0..18 across all 190 slots without resetting per round. Round 1
                // starts at (10,19).
                x++;
                if (x>18)
                {
                    x = 0;
                }
            }
        }
        
    }

    /**
     * Obtains a country in the Ranking
     */

    public WorldRankingData.RankingCountry GetByID(int ID)
    {
        
        for(int i = 0; i < this.data.rankingCountries.Length; i++)
        {
            if(this.data.rankingCountries[i].ID == ID)
            {
                return this.data.rankingCountries[i];
            }
        }

        // Callers below dereference the result, so an ID not in the ranking throws
        // NullReferenceException.
        return null;
    }

    /**
     * Post a win to the selected Country
    */

    public void PostWin(int ID)
    {       
        WorldRankingData.RankingCountry country = this.GetByID(ID);
        country.Win++;
    }

    /**
     * Post a Lose to the selected Country
    */

    public void PostLose(int ID)
    {
        WorldRankingData.RankingCountry country = this.GetByID(ID);
        country.Lose++;
    }
    /**
     * Post a draw to the selected Country
    */
    public void PostDraw(int ID)
    {
        WorldRankingData.RankingCountry country = this.GetByID(ID);
        country.Draw++;
    }

    /**
     * Sort the country List by Points
    */
    public void Sort()
    {
        //We obtain the Dictionary
        Dictionary<int,int> dictionary = new Dictionary<int,int>();

        //We fill it with the values in the Country List, values will be Win * 3 + Draw
        for(int i = 0; i < this.data.rankingCountries.Length; i ++)
        {
            // Points are win 3, draw 1, loss 0. Example: 4 wins and 2 draws give 14. Add throws if
            // two entries share an ID.
            dictionary.Add(this.data.rankingCountries[i].ID,this.data.rankingCountries[i].Win * 3 + this.data.rankingCountries[i].Draw);
        }
        
        this.sortedCountries = new List<int>();
        // we sort the dictionary
        foreach(var key in dictionary.OrderBy(key => key.Value))
        {
            this.sortedCountries.Add(key.Key);                        
        }

        //We reverse the List
        this.sortedCountries.Reverse();        
    }

    public int ObtainPlace(int Country)
    {
        // Sort must have run first; sortedCountries starts null.
        for(int i = 0; i < this.sortedCountries.Count; i ++)
        {
            if(Country == this.sortedCountries[i])
            {
                // The place is zero-based: 0 is first.
                return i;
            }
        }

        // -1 means the country is not in the ranking.
        return -1;
    }
}
