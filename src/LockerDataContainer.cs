/*
 * Holds the locker state for a scene and turns it into match selections. Awake loads the saved
 * data through LockerSaverLoader, taking category sizes from lockerMenu when one is assigned, else
 * from the typesLenght array. The Set methods copy the equipped item of one category into the
 * shared matchData as a one-based index. GetRandomJersey picks among countries with an owned
 * jersey, using CheckJersey to map each country to its jersey slots.
 */
using UnityEngine;
using System.Collections.Generic;

public class LockerDataContainer : MonoBehaviour
{
    public LockerData lockerData;
    /// <summary>
    /// Category indices into lockerData.type; sneakers default to category 0.
    /// </summary>
    public int lockerSnickersID;
    public int lockerJerseyID = 1;
    public int lockerBallID = 2;
    public int lockerCheersID = 3;

    public int lockerAccessoriesID = 4;
    public lockerMenu lockerMenu;
    public int lockerTypesCount = 5;
    public int[] typesLenght;
    public countriesMenuManager countriesMan;
    
    void Awake()
    {
        if (lockerMenu != null)
        {
            lockerData = LockerSaverLoader.LoadData(lockerTypesCount, lockerMenu.TypesLenght());
        }
        else
        {
            lockerData = LockerSaverLoader.LoadData(lockerTypesCount, typesLenght);
        }
    }

    /// <summary>
    /// A value of 2 marks the equipped item; with several 2s the last one wins, and with none
    /// Snickers keeps its old value. Example: item[3] == 2 sets Snickers to 4.
    /// </summary>
    public void SetSnicker()
    {
        for(int i = 0; i < lockerData.type[lockerSnickersID].item.Length; i++)
        {
            if (lockerData.type[lockerSnickersID].item[i] == 2)
            {
                Singleton<matchData>.Instance.Snickers = i + 1;
            }
        }
    }

    /// <summary>
    /// Same scan as SetSnicker, over the accessories category.
    /// </summary>
    public void SetAccessory()
    {
        for (int i = 0; i < lockerData.type[lockerAccessoriesID].item.Length; i++)
        {
            if (lockerData.type[lockerAccessoriesID].item[i] == 2)
            {
                Singleton<matchData>.Instance.Accessory = i + 1;
            }
        }
    }

    /// <summary>
    /// Same scan again, over the ball category.
    /// </summary>
    public void SetBall()
    {
        for (int i = 0; i < lockerData.type[lockerBallID].item.Length; i++)
        {
            if (lockerData.type[lockerBallID].item[i] == 2)
            {
                Singleton<matchData>.Instance.Ball = i+1;
            }
        }
    }
    //entregar una random jersey
    public void GetRandomJersey(out ScriptableCountry country, out int camiseta)
    {
        // Country IDs from 0 up to getMaxID() - 1 that own at least one jersey.
        List<int> equipamientos = new List<int>();
        int aux;

        for (int i = 0; i < countriesMan.getMaxID(); i++)
        {
            if(CheckJersey(i) != 0)
            {
                equipamientos.Add(i);
            }
        }

        if(equipamientos.Count > 0)
        {
            aux = equipamientos[Random.Range(0, equipamientos.Count)];
            country = countriesMan.selectByID(aux);
            // Both jerseys owned gives 2 or 3 at random, since the integer Random.Range excludes
            // 4; away only gives 3 and home only gives 2.
            if(CheckJersey(aux) == 3)
            {
                camiseta = Random.Range(2, 4);
            }
            else if(CheckJersey(aux) == 2)
            {
                camiseta = 3;
            }
            else if (CheckJersey(aux) == 1)
            {
                camiseta = 2;
            }
            else
            {
                camiseta = 0;
            }
        }
        else
        {
            // With no owned jersey the result falls back to country 0 and jersey 0.
            aux = 0;
            country = countriesMan.selectByID(aux);
            camiseta = 0;
        }
    }

    /// <summary>
    /// Maps a country ID to a home and an away item index in the jersey category, then reports 0
    /// for none owned or an unlisted country, 1 for home only, 2 for away only, 3 for both; any
    /// nonzero value counts as owned. Example: country 5 uses items 4 and 5, and if both are
    /// nonzero the result is 3.
    /// </summary>
    public int CheckJersey(int countryID)
    {
        int itemHome = 0;
        int itemAway = 0;
        if(countryID == 0)
        {
            itemHome = 0;
            itemAway = 1;
        }
        else if(countryID == 2)
        {
            itemHome = 2;
            itemAway = 3;
        }
        else if(countryID == 5)
        {
            itemHome = 4;
            itemAway = 5;
        }
        else if(countryID == 12)
        {
            itemHome = 6;
            itemAway = 7;
        }
        else if(countryID == 13)
        {
            itemHome = 8;
            itemAway = 9;
        }
        else if(countryID == 38)
        {
            itemHome = 10;
            itemAway = 11;
        }
        else if(countryID == 36)
        {
            itemHome = 12;
            itemAway = 13;
        }
        else if(countryID == 17)
        {
            itemHome = 14;
            itemAway = 15;
        }
        else if(countryID == 19)
        {
            itemHome = 16;
            itemAway = 17;
        }
        else if(countryID == 20)
        {
            itemHome = 18;
            itemAway = 19;
        }
        else if(countryID == 23)
        {
            itemHome = 20;
            itemAway = 21;
        }
        else if(countryID == 24)
        {
            itemHome = 22;
            itemAway = 23;
        }
        else if(countryID == 6)
        {
            itemHome = 24;
            itemAway = 25;
        }
        else if(countryID == 7)
        {
            itemHome = 26;
            itemAway = 26;
        }
        else if(countryID == 9)
        {
            itemHome = 27;
            itemAway = 28;
        }
        else if(countryID == 14)
        {
            itemHome = 29;
            itemAway = 30;
        }
        else if(countryID == 25)
        {
            itemHome = 31;
            itemAway = 32;
        }
        else if(countryID == 31)
        {
            itemHome = 33;
            itemAway = 34;
        }
        else
        {
            return 0;
        }

        // Country 7 maps both slots to item 26, so it can only report 1 or 0.
        if(countryID == 7)
        {
            if(lockerData.type[lockerJerseyID].item[itemHome] != 0)
            {
                return 1;
            }
            return 0;
        }
        else
        {
            if (lockerData.type[lockerJerseyID].item[itemHome] != 0 && lockerData.type[lockerJerseyID].item[itemAway] != 0)
            {
                return 3;
            }
            else if (lockerData.type[lockerJerseyID].item[itemHome] != 0)
            {
                return 1;
            }
            else if (lockerData.type[lockerJerseyID].item[itemAway] != 0)
            {
                return 2;
            }
            return 0;
        }
    }
}
