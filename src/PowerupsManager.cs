/*
 * Keeps two power-up holders, one per team, plus a per-team list of running power-ups, and mirrors
 * those lists into two HUD columns of icon-and-counter slots. ActivatePowerUp enters a component
 * from the team's holder and adds it to the list. UpdatePowerUps refreshes the counters and ticks
 * each power-up; an expired one's Leave removes itself from the list and calls back into
 * removePowerUpFromUI. After each change the lists are sorted by remaining time and the slots
 * redrawn, so slot i shows list entry i.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Linq;

public class PowerupsManager {
    /// <summary>
    /// Only the constructor reads this value. A team's active count must not exceed it, because
    /// entry i uses slot i.
    /// </summary>
    public int MaxPowerUpsSimultaneously = 5;

    /// <summary>
    /// Holder 0 is the tagged scene object and holder 1 is a clone of it, so each team has its own
    /// power-up components and timers.
    /// </summary>
    GameObject[] powerUps;
    /// <summary>
    /// These lists are handed to each power-up in Enter, and the power-ups remove themselves from
    /// them in Leave.
    /// </summary>
    List<PowerUp>[] activePowerUps;

    SimpleGameManager game;

    //UI elements:

    public VerticalLayoutGroup containerHome;
    public VerticalLayoutGroup containerAway;
    /// <summary>
    /// counterUI[team][i] is the timer text that is child 1 of hud[team][i].
    /// </summary>
    List<Text>[] counterUI;
    List<GameObject>[] hud;

    public PowerupsManager(SimpleGameManager manager)
    {

        game = manager;

        //amount of powerups
        powerUps = new GameObject[2];

        powerUps[0] = GameObject.FindGameObjectWithTag("PowerUp");
        powerUps[1] = GameObject.Instantiate(powerUps[0]) as GameObject;
        //Information about the activation of the powerups
        activePowerUps = new List<PowerUp>[2];
        activePowerUps[0] = new List<PowerUp>();
        activePowerUps[1] = new List<PowerUp>();

        //UI 
        hud = new List<GameObject>[2];
        counterUI = new List<Text>[2];

        hud[0] = new List<GameObject>();
        hud[1] = new List<GameObject>();
        counterUI[0] = new List<Text>();
        counterUI[1] = new List<Text>();

        //for team Home
        GameObject conHome = GameObject.FindGameObjectWithTag("PowerUpContainerLeft");
        GameObject[] contHome = GameObject.FindGameObjectsWithTag("PowerUpContainerLeft");
        containerHome = conHome.GetComponent<VerticalLayoutGroup>();


        // The container's first child serves as the template and as slot 0. It is cloned into the
        // same container for the remaining slots; for example, 5 slots means the template plus 4
        // clones.
        hud[0].Add(containerHome.transform.GetChild(0).gameObject);
        counterUI[0].Add(hud[0][0].transform.GetChild(1).GetComponent<Text>());
        for (int i = 1; i < MaxPowerUpsSimultaneously; i++)
        {
            hud[0].Add(GameObject.Instantiate(hud[0][0], containerHome.transform));
            counterUI[0].Add(hud[0][i].transform.GetChild(1).GetComponent<Text>());
        }

        //for team Away
        containerAway = GameObject.FindGameObjectWithTag("PowerUpContainerRight").GetComponent<VerticalLayoutGroup>();


        hud[1].Add(containerAway.transform.GetChild(0).gameObject);
        counterUI[1].Add(hud[1][0].transform.GetChild(1).GetComponent<Text>());
        for (int i = 1; i < MaxPowerUpsSimultaneously; i++)
        {
            hud[1].Add(GameObject.Instantiate(hud[1][0], containerAway.transform));
            counterUI[1].Add(hud[1][i].transform.GetChild(1).GetComponent<Text>());
        }

        // Both lists are empty at this point, so the redraw hides every slot and the update pass
        // does nothing.
        ActualizePowerUps();
        UpdatePowerUps();

    }
    /// <summary>
    /// Checks by identity. The first T on the team's holder is the only instance looked at, and it
    /// counts as active only if it is in that team's list.
    /// </summary>
    public bool IsPowerUpActive<T>(int team) where T : PowerUp
    {
        T p = powerUps[team].GetComponent<T>() as T;

        return activePowerUps[team].Contains(p as PowerUp);

    }

    /// <summary>
    /// Leave removes the matching entry from the list and redraws by itself. The
    /// removePowerUpFromUI call that follows then finds nothing and only re-sorts and redraws. If T
    /// is not active, only the redraws happen.
    /// </summary>
    public void endPowerUp<T>(int team)
    {
        T p = powerUps[team].GetComponent<T>();

        for (int i = 0; i < activePowerUps[team].Count; i++)
        {
            if (activePowerUps[team][i] == p as PowerUp)
            {
                activePowerUps[team][i].Leave();
            }
        }

        removePowerUpFromUI(p as PowerUp);
        OrderPowerUps ();
        ActualizePowerUps();
    }

    /// <summary>
    /// Hides the slot of any matching entry, then re-sorts and redraws. The redraw rebuilds every
    /// slot from the lists, so when this is called from Leave after the entry is removed, only the
    /// redraw changes anything.
    /// </summary>
    internal void removePowerUpFromUI(PowerUp powerUp)
    {
        for (int team = 0; team < activePowerUps.Length; team++)
        {
            for (int i = 0; i < activePowerUps[team].Count; i++)
            {
                if (activePowerUps[team][i] == powerUp)
                {
                    hud[team][i].gameObject.SetActive(false);
                }
            }
        }

        OrderPowerUps ();
        ActualizePowerUps();
    }

    /// <summary>
    /// Walks each list backwards because every Leave removes its own entry. The bounds check covers
    /// a list that shrinks by more than one during the loop.
    /// </summary>
    public void removeActivePowerUps()
    {

        if (activePowerUps != null)
            for (int i = 0; i < activePowerUps.Length; i++)
            {
                for (int j = activePowerUps[i].Count - 1; j >= 0; j--)
                {
                    if (j < activePowerUps[i].Count && activePowerUps[i][j] != null)
                    {
                        activePowerUps[i][j].Leave();
                    }
                }
            }
    }

    /// <summary>
    /// Sorts ascending by remaining time, so the power-up closest to ending comes first and takes
    /// slot 0.
    /// </summary>
    private static int SortByTime(PowerUp p1, PowerUp p2)
    {
        return p1.TimeCounter.CompareTo(p2.TimeCounter);
    }

    public void OrderPowerUps()
    {
        // List.Sort is not stable, so entries with equal times may swap places.
        activePowerUps[0].Sort(SortByTime);
        activePowerUps[1].Sort(SortByTime);
    }

    /// <summary>
    /// Redraws from scratch. It hides every slot, then for entry i of a team it shows slot i and
    /// sets that slot's child-0 icon to the power-up's image. For example, two active home
    /// power-ups show home slots 0 and 1 and leave slots 2 to 4 hidden.
    /// </summary>
    public void ActualizePowerUps()
    {
        for (int team = 0; team < hud.Length; team++)
        {
            for (int i = 0; i < hud[team].Count; i++)
            {
                hud[team][i].gameObject.SetActive(false);
            }
        }

        for (int team = 0; team < activePowerUps.Length; team++)
        {
            for (int i = 0; i < activePowerUps[team].Count; i++)
            {
                hud[team][i].gameObject.SetActive(true);
                hud[team][i].transform.GetChild(0).GetComponent<RawImage>().texture = activePowerUps[team][i].image;
            }
        }

    }

    public bool IsAPowerUpActive(int team)
    {
        return activePowerUps[team].Count > 0;
    }

    /// <summary>
    /// Does nothing if this team's T is already running, so an active power-up is neither restarted
    /// nor extended.
    /// </summary>
    public void ActivatePowerUp<T>(int team) where T : PowerUp
    {
        T p = powerUps[team].GetComponent<T>() as T;

        if (!activePowerUps[team].Contains(p as PowerUp))
        {
            // Enter runs before Add, so the timer is already set to duration when the list is
            // sorted.
            p.Enter(game.players[team], activePowerUps[team]);
            activePowerUps[team].Add(p as PowerUp);
            OrderPowerUps();
            ActualizePowerUps();
        }

    }

    /// <summary>
    /// Iterates backwards because OnUpdate may call Leave, which removes the current entry and
    /// re-sorts. Each later index j-1 is still within the shortened list.
    /// </summary>
    public void UpdatePowerUps()
    {

        for (int i = 0; i < activePowerUps.Length; i++)
        {
            for (int j = activePowerUps[i].Count - 1; j >= 0; j--)
            {
                // F0 rounds to whole seconds, so 4.6 shows as 5. Once the timer reaches zero or
                // below, the text is left as it was. counterUI[i][j] matches entry j because slot
                // order mirrors list order.
                if (activePowerUps[i][j].TimeCounter > 0)
                {
                    counterUI[i][j].text = activePowerUps[i][j].TimeCounter.ToString("F0");
                }
                activePowerUps[i][j].OnUpdate();
            }
        }
    }


}
