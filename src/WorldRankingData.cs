/*
 * Serializable state for a country ranking league: per-country win, loss and draw counts, plus a
 * schedule of 19 rounds, each holding 10 pairings of two integers.
 */
using System;
using Object = System.Object;
using UnityEngine;

[Serializable]
public class WorldRankingData
{
    [Serializable]
    public class RankingCountry
    {
        public int ID;
        public int Win;
        public int Lose;
        public int Draw;
    }

    [Serializable]
    public class Partido
    {
        public int x;
        public int y;

        public Partido(int xparam, int yparam)
        {
            x = xparam;
            y = yparam;
        }
        
    }

    [Serializable]
    public class array1d
    {
        /// <summary>
        /// Each round starts with 10 null slots that stay null until a pairing is stored in them.
        /// </summary>
        public WorldRankingData.Partido[] partido = new WorldRankingData.Partido[10];
    }

    public int selectedCountryID;
    public int awayID;
    public RankingCountry[] rankingCountries;
    public int numRonda;
    public array1d[] rondas = new array1d[19];

    public WorldRankingData()
    {
        // -1 until a country ID is assigned.
        selectedCountryID = -1;
        numRonda = 0;
    }
} 
