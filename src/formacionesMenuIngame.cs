/*
 * Formation picker shown during a match and returned from through the pause menu. OnEnable finds
 * which controller indices own the panel and which team's stored formation to start from. It then
 * marks the matching button and shows the matching formation container. Update lets those
 * controllers cycle formations with UILeft/UIRight, save the choice to matchData.Instance with
 * Select, or leave without saving with Back. Both exits call MenuPause.VolverAMenuPausa.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class formacionesMenuIngame : MonoBehaviour
{
    [SerializeField] private controllersManager controllersMan;
    [SerializeField] private buttonMenu[] formacionesButtons;
    public Transform positionAndScale;

    /// <summary>
    /// Index into formacionesButtons and formationsContainer. It keeps its previous value when
    /// OnEnable finds the team to read from is null.
    /// </summary>
    private int formacionSelected;

    /// <summary>
    /// Same roles as in formacionesMenu: false serves the team that has controllers, true serves
    /// the team given by side (0 home, otherwise away).
    /// </summary>
    [SerializeField] private bool haveTwoPlayers;
    [SerializeField] private List<int> player;
    [SerializeField] private int side;
    [SerializeField] private pauseGame MenuPause;
    
    /// <summary>
    /// One entry per formation; upgradeFormacion leaves only the selected one active.
    /// </summary>
    [SerializeField] private GameObject[] formationsContainer;

    // Start is called before the first frame update
    void Start()
    {
    }

    public bool HaveHome()
    {
        // Scans the whole playersTeam array and returns true if any entry is home.
        var have = false;
        for (var i = 0; i < matchData.Instance.playersTeam.Length; i++)
        {
            if (matchData.Instance.playersTeam[i] == matchData.playerTeam.home)
            {
                have = true;
            }
        }

        return have;
    }

    public bool HaveAway()
    {
        var have = false;

        for (var i = 0; i < matchData.Instance.playersTeam.Length; i++)
        {
            if (matchData.Instance.playersTeam[i] == matchData.playerTeam.away)
            {
                have = true;
            }
        }

        return have;
    }

    public List<int> FindHome() // In the case of one player
    {
        // Indices of the home entries in playersTeam, which Update uses as Rewired player ids.
        var player = new List<int>();
        for (var i = 0; i < matchData.Instance.playersTeam.Length; i++)
        {
            if (matchData.Instance.playersTeam[i] == matchData.playerTeam.home)
                player.Add(i);
        }

        return player;
    }

    public List<int> FindAway() // In the case of one player
    {
        var player = new List<int>();
        for (var i = 0; i < matchData.Instance.playersTeam.Length; i++)
        {
            if (matchData.Instance.playersTeam[i] == matchData.playerTeam.away)
                player.Add(i);
        }

        return player;
    }

    private void OnEnable()
    {
        // Find the players of this team
        if (haveTwoPlayers)
        {
            if (side == 0)
            {
                player = FindHome();
            }
            else
            {
                player = FindAway();
            }
            
            if (side == 0)
            {
                // A null team leaves formacionSelected at its last value, which is 0 for a new
                // component.
                if(matchData.Instance.homeTeam != null)
                    formacionSelected = matchData.Instance.homeTeam.formation;
            }
            else
            {
                if(matchData.Instance.awayTeam != null)
                    formacionSelected = matchData.Instance.awayTeam.formation;
            }
        }
        else
        {
            player = FindHome();
            if (player.Count == 0)
                player = FindAway();
            if (HaveHome())
            {
                if(matchData.Instance.homeTeam != null)
                    formacionSelected = matchData.Instance.homeTeam.formation;
            }
            else
            {
                if(matchData.Instance.awayTeam != null)
                    formacionSelected = matchData.Instance.awayTeam.formation;
            }
        }

        for (var i = 0; i < formacionesButtons.Length; i++)
        {
            formacionesButtons[i].active();
        }
        
        // formacionSelected must be a valid index into both formacionesButtons and
        // formationsContainer here.
        formacionesButtons[formacionSelected].select();
        
        upgradeFormacion();
    }

    void upgradeFormacion()
    {
        // Deactivates every container and then activates the selected one, so exactly one is
        // visible. The index wraps on the button count, so formationsContainer needs at least as
        // many entries as formacionesButtons.
        for (var i = 0; i < formationsContainer.Length; i++)
        {
            formationsContainer[i].SetActive(false);
        }
        
        formationsContainer[formacionSelected].SetActive(true);
    }

    void previousFormacion()
    {
        // Wraps below 0 to the last button: with 4 buttons, 0 goes to 3.
        formacionSelected -= 1;
        if (formacionSelected < 0)
        {
            formacionSelected = formacionesButtons.Length - 1;
        }

        for (var i = 0; i < formacionesButtons.Length; i++)
        {
            formacionesButtons[i].active();
        }

        formacionesButtons[formacionSelected].select();
    }

    void nextFormacion()
    {
        // Wraps past the last button to 0: with 4 buttons, 3 goes to 0.
        formacionSelected += 1;
        if (formacionSelected > (formacionesButtons.Length - 1))
        {
            formacionSelected = 0;
        }

        for (var i = 0; i < formacionesButtons.Length; i++)
        {
            formacionesButtons[i].active();
        }

        formacionesButtons[formacionSelected].select();
    }

    // Update is called once per frame
    void Update()
    {
        // There is no input delay or transition check here; enabled during another behaviour's
        // Update, the panel reads input from the next frame, not the press that opened it.
        for (var i = 0; i < controllersMan.connectedCount; i++)
        {
            // Only controllers assigned in OnEnable are read. All of them use UILeft/UIRight,
            // whatever haveTwoPlayers is.
            if (player.Contains(i))
            {
                var players = ReInput.players.GetPlayer(i);

                if (players.GetButtonDown("UILeft"))
                {
                    previousFormacion();
                    upgradeFormacion();
                    EventManager.TriggerEvent("UIPrevious",
                        EventManager.Instance.GetEventData(null, formacionSelected));
                }
                else if (players.GetButtonDown("UIRight"))
                {
                    nextFormacion();
                    upgradeFormacion();
                    EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData(null, formacionSelected));
                }
                else if (players.GetButtonDown("Select"))
                {
                    EventManager.TriggerEvent("UIStart",
                        EventManager.Instance.GetEventData(null, formacionSelected));
                    // Every case that is not home writes the away formation, so in two-team mode
                    // any side other than 0 saves to away.
                    if (haveTwoPlayers && side == 0 || haveTwoPlayers == false && HaveHome())
                    {
                        matchData.Instance.homeTeam.formation = formacionSelected;
                    }
                    else
                    {
                        matchData.Instance.awayTeam.formation = formacionSelected;
                    }

                    MenuPause.VolverAMenuPausa();
                }
                else if (players.GetButtonDown("Back"))
                {
                    // Back leaves without writing, so matchData keeps the formation it had when
                    // the panel opened. The next OnEnable reloads formacionSelected from it.
                    EventManager.TriggerEvent("UICancel",
                        EventManager.Instance.GetEventData(null, formacionSelected));
                    MenuPause.VolverAMenuPausa();
                }
            }
        }
    }
}
