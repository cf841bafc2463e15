/*
 * Drives one formation-picking panel before a match, either for the single team that has
 * controllers or for one side of a two-team setup. Initialize finds which controller indices
 * belong to this panel and fills in default countries. It then spawns the DT skeleton and flag,
 * and dresses and arranges the player figures for the team's stored formation. Update reads those
 * controllers: direction buttons cycle formacionSelected and move the figures, and Select writes
 * the choice to matchData.Instance and moves to the pressStart section. A second Select or Back
 * then starts the match, leaves the menu or reopens the formation step. In two-team play
 * formacionesPlayerSelect starts the match once it sees both panels in pressStart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class formacionesMenu : MonoBehaviour
{
    /// <summary>
    /// Each default is assigned by Initialize only when the matching country in matchData.Instance
    /// is still null, so a country chosen earlier is kept.
    /// </summary>
    public ScriptableCountry defaultCountryHome;
    public ScriptableCountry defaultCountryAway;

    /// <summary>
    /// The panel's two steps: formacion while the player is browsing, and pressStart once the
    /// choice has been written to matchData and the panel waits for confirmation.
    /// </summary>
    public enum menuSection
    {
        formacion,
        pressStart
    };

    /// <summary>
    /// Public because formacionesPlayerSelect checks it on both panels before it starts a two-team
    /// match.
    /// </summary>
    public menuSection actualMenuSection;
    
    [SerializeField] private buttonMenu PressToContinue;
    [SerializeField] private controllersManager controllersMan;
    [SerializeField] private buttonMenu[] formacionesButtons;
    [SerializeField] private GameObject playersContainer;

    /// <summary>
    /// Index into both formacionesButtons and formationsContainers. ChargeHome or ChargeAway loads
    /// it from the team's stored formation, and the wrap-around in previousFormacion and
    /// nextFormacion keeps it between 0 and formacionesButtons.Length - 1.
    /// </summary>
    private int formacionSelected;

    /// <summary>
    /// When false, the panel serves whichever team has controllers and uses UIUp/UIDown. When true,
    /// it serves the team given by side and uses UILeft/UIRight.
    /// </summary>
    [SerializeField] private bool haveTwoPlayers;
    /// <summary>
    /// Controller indices whose input Update accepts, rebuilt by each Initialize call. It can hold
    /// several indices when more than one controller is on the same team.
    /// </summary>
    [SerializeField] private List<int> player; // if only a player is playing, store his id
    /// <summary>
    /// Initialize and ChargeSkin treat 0 as home and any other value as away, but the Select
    /// handler writes the away formation only when side is 1.
    /// </summary>
    [SerializeField] private int side; // this formacionesMenuClass is representing home or away

    [SerializeField] private MeshRenderer bandera;
    [SerializeField] private VTextInterface countryName;
    [SerializeField] private Transform DTPositionAndScale;
    [SerializeField] private TextMesh DTName;

    private SkeletonAnimation DT;
    /// <summary>
    /// Seconds since Initialize. Update ignores all input until this passes timeToEnableInput.
    /// </summary>
    private float timerInput;
    public float timeToEnableInput = 0.5f;
    /// <summary>
    /// Each entry is a layout whose children give target positions, matched by child index to the
    /// figures under playersContainer.
    /// </summary>
    [SerializeField] private GameObject[] formationsContainers;

    // Does this formationMenu containts home or Away team
    public bool HaveHome()
    {
        // Scans the whole of matchData.Instance.playersTeam without stopping early and returns
        // true if any entry is home.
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

    /// <summary>
    /// Same scan as HaveHome, for the away value.
    /// </summary>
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
        // Returns, in ascending order, the playersTeam indices whose entry is home; Update uses
        // these indices as Rewired player ids. Example: playersTeam {away, home, home} gives [1,
        // 2].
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
        // Counterpart of FindHome for away. An empty list means no controller is on the away team.
        var player = new List<int>();
        
        for (var i = 0; i < matchData.Instance.playersTeam.Length; i++)
        {
            if (matchData.Instance.playersTeam[i] == matchData.playerTeam.away)
                player.Add(i);
        }
        
        return player;
    }

    /// <summary>
    /// Must run each time the panel is shown, before its input is used, because it sets player, the
    /// section and formacionSelected. formationsANDplayerslct calls it when it enters the formation
    /// step.
    /// </summary>
    public void Initialize()
    {
        // Restarting the timer makes Update ignore input again for timeToEnableInput seconds.
        timerInput = 0f;

        // Initialize countries if null
        if (matchData.Instance.awayTeam.country == null)
            matchData.Instance.awayTeam.country = defaultCountryAway;
        if (matchData.Instance.homeTeam.country == null)
            matchData.Instance.homeTeam.country = defaultCountryHome;

        // Read after the defaults are applied, so neither country is null at this point.
        var DThome = matchData.Instance.homeTeam.country.DT;
        var DTaway = matchData.Instance.awayTeam.country.DT;
        
        // Find the players of this team
        if (haveTwoPlayers == false)
        {
            // With one team, home controllers are tried first and away ones only if none are home.
            // Example: playersTeam {away, away} leaves FindHome empty, so player becomes [0, 1].
            player = FindHome();
            if (player.Count == 0)
                player = FindAway();
        }
        else if (haveTwoPlayers)
        {
            // In two-team mode each panel takes only the controllers of its own side.
            if (side == 0)
            {
                player = FindHome();
            }
            else
            {
                player = FindAway();
            }
        }

        // Without this, calling Initialize again would leave the previous DT object in the scene
        // next to the new one.
        if (DT != null)
        {
            Destroy(DT.gameObject);
        }

        // && binds tighter than ||, so this reads as (side == 0 in two-team mode) or (one team and
        // HaveHome()). It matches the player lookup above: home is loaded in those cases, and away
        // in every other case.
        if (side == 0 && haveTwoPlayers || haveTwoPlayers == false && HaveHome() == true)
        {
            StartCoroutine(ChargeHome(DThome));
        }
        else
        {
            StartCoroutine(ChargeAway(DTaway));
        }

        // Activate PressToContinue if only a player is playing
        if (haveTwoPlayers == false)
        {
            // A single team starts directly at the confirm step with its stored formation. Any
            // UIUp/UIDown press in Update drops it back to formacion.
            actualMenuSection = menuSection.pressStart;
            PressToContinue.highlight();
        }
        else
        {
            // Each side in two-team mode starts in formacion, so both must press Select before
            // formacionesPlayerSelect can start the match.
            actualMenuSection = menuSection.formacion;
        }

        // activate the formaciones buttons and select the actual formacion of the team
        for (var i = 0; i < formacionesButtons.Length; i++)
        {
            // Every button gets active() and then only the current index gets select().
            formacionesButtons[i].active();
        }
        
        // formacionSelected already holds the stored formation here, because StartCoroutine runs
        // ChargeHome or ChargeAway up to its first yield before returning.
        formacionesButtons[formacionSelected].select();
        
        // Activate the players gameobject
        playersContainer.gameObject.SetActive(true);
        
        // ChargeSkin yields after each figure, so the figures are dressed one per frame, while
        // upgradeFormacion moves all of them in this frame.
        StartCoroutine(ChargeSkin());
        upgradeFormacion();
    }

    /// <summary>
    /// Shows the home flag and short name, creates a new DT skeleton from homeDT, places it, and
    /// loads the home team's stored formation. All of this runs before the single yield, so it is
    /// finished when StartCoroutine returns.
    /// </summary>
    IEnumerator ChargeHome(ScriptableDT homeDT)
    {
        // Charge Layzers
        bandera.material.mainTexture = matchData.Instance.homeTeam.country.bandera;
        countryName.RenderText = matchData.Instance.homeTeam.country.shortName;

        // Charge DT
        DT = SkeletonAnimation.NewSkeletonAnimationGameObject(homeDT.DTSkeleton);

        DT.skeleton.SetSkin(homeDT.Skin);

        // Random.Range with int arguments excludes the upper bound, so any entry of Animations can
        // be picked, and the true flag makes it loop. Animations must not be empty.
        DT.AnimationState.SetAnimation(0, homeDT.Animations[UnityEngine.Random.Range(0, homeDT.Animations.Length)],
            true);

        // Only the world position and local scale are copied from the marker transform; the new
        // object is not parented to it.
        DT.transform.position = DTPositionAndScale.position;
        DT.transform.localScale = DTPositionAndScale.localScale;

        // Charge the formation of the home team
        formacionSelected = matchData.Instance.homeTeam.formation;
        
        DTName.text = homeDT.DTName;

        yield return null;
    }

    IEnumerator ChargeAway(ScriptableDT awayDT)
    {
        // Mirror of ChargeHome for the away team, including setting formacionSelected to the away
        // team's stored formation.
        bandera.material.mainTexture = matchData.Instance.awayTeam.country.bandera;
        countryName.RenderText = matchData.Instance.awayTeam.country.shortName;

        // Charge DT
        DT = SkeletonAnimation.NewSkeletonAnimationGameObject(awayDT.DTSkeleton);

        DT.skeleton.SetSkin(awayDT.Skin); // siempre es setsSkin
        DT.AnimationState.SetAnimation(0, awayDT.Animations[UnityEngine.Random.Range(0, awayDT.Animations.Length)],
            true); // hago setAnimation

        DT.transform.position = DTPositionAndScale.position; // cambio este positionAndScale
        DT.transform.localScale = DTPositionAndScale.localScale; // idem

        formacionSelected = matchData.Instance.awayTeam.formation;
        
        DTName.text = awayDT.DTName;
        
        yield return null;
    }

    IEnumerator ChargeSkin()
    {
        // Applies team kit to each figure under playersContainer, and each needs a skinner in its
        // children. In one-team mode the team with controllers decides, home first; in two-team
        // mode side decides. The first argument is 0 for home and 1 for away, followed by that
        // team's shirt and goalkeeper shirt. The last branch passes 0 for the final two values
        // where the others pass Snickers and Accessory.
        for (int i = 0; i < playersContainer.transform.childCount; i++)
        {
            if (HaveHome() && haveTwoPlayers == false)
            {
                playersContainer.transform.GetChild(i).GetComponentInChildren<skinner>().InitialTeamSelect(0,
                    matchData.Instance.homeTeam.camiseta, matchData.Instance.homeTeam.camisetaArquero, matchData.Instance.Snickers, matchData.Instance.Accessory);
            }
            else if (HaveAway() && haveTwoPlayers == false)
            {
                playersContainer.transform.GetChild(i).GetComponentInChildren<skinner>().InitialTeamSelect(1,
                    matchData.Instance.awayTeam.camiseta, matchData.Instance.awayTeam.camisetaArquero, matchData.Instance.Snickers, matchData.Instance.Accessory);
            }

            else if (side == 0) // will have only home team
            {
                playersContainer.transform.GetChild(i).GetComponentInChildren<skinner>().InitialTeamSelect(0,
                    matchData.Instance.homeTeam.camiseta, matchData.Instance.homeTeam.camisetaArquero, matchData.Instance.Snickers, matchData.Instance.Accessory);
            }
            else
            {
                playersContainer.transform.GetChild(i).GetComponentInChildren<skinner>().InitialTeamSelect(1,
                    matchData.Instance.awayTeam.camiseta, matchData.Instance.awayTeam.camisetaArquero, 0, 0);
            }

            yield return null;
        }
    }

    void upgradeFormacion()
    {
        // Moves figure i to the world position of child i of the selected layout. Each layout
        // therefore needs at least as many children as playersContainer has.
        for (var i = 0; i < playersContainer.transform.childCount; i++)
        {
            playersContainer.transform.GetChild(i).transform.position =
                formationsContainers[formacionSelected].transform.GetChild(i).transform.position;
        }
    }

    void previousFormacion()
    {
        // Steps back one formation with wrap-around: with 3 buttons, 0 becomes -1 and wraps to 2.
        // This only updates the index and buttons; callers then call upgradeFormacion to move the
        // figures.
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
        // Steps forward with wrap-around: with 3 buttons, 2 becomes 3 and wraps to 0. The wrap
        // uses formacionesButtons.Length, so formationsContainers needs at least that many
        // entries.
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

    void Update()
    {
        // Each connected controller index that appears in player is treated as a Rewired player
        // id. Input is skipped while a transition video plays or before timeToEnableInput has
        // passed. Because the branches are else-if, only one action per controller is handled each
        // frame.
        for (var i = 0; i < controllersMan.connectedCount; i++)
        {
            if (Singleton<transitionVideoManager>.Instance.playing == false && timerInput > timeToEnableInput)
            {
                if (player.Contains(i))
                {
                    var players = ReInput.players.GetPlayer(i);

                    // One-team panels respond to UIUp/UIDown and two-team panels to
                    // UILeft/UIRight; each ignores the other pair.
                    if ((players.GetButtonDown("UIUp") && haveTwoPlayers == false) || (players.GetButtonDown("UILeft") && haveTwoPlayers))
                    {
                        // Any change of formation un-highlights PressToContinue and returns to
                        // formacion, so the new choice must be committed again with Select.
                        PressToContinue.active();

                        actualMenuSection = menuSection.formacion;
                        previousFormacion();
                        // The event carries the new index, since previousFormacion has already
                        // run; upgradeFormacion then moves the figures.
                        EventManager.TriggerEvent("UIPrevious", EventManager.Instance.GetEventData(null, formacionSelected));
                        upgradeFormacion();
                    }
                    
                    else if ((players.GetButtonDown("UIDown") && haveTwoPlayers == false) || (players.GetButtonDown("UIRight") && haveTwoPlayers))
                    {
                        PressToContinue.active();

                        actualMenuSection = menuSection.formacion;
                        nextFormacion();
                        EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData(null, formacionSelected));
                        upgradeFormacion();
                    }

                    else if (players.GetButtonDown("Select"))
                    {
                        if (actualMenuSection == menuSection.formacion)
                        {
                            // The first Select commits the choice: it writes the index into the
                            // home or away team in matchData and moves the panel to pressStart.
                            EventManager.TriggerEvent("UISelect",
                                EventManager.Instance.GetEventData(null, formacionSelected));
                            actualMenuSection = menuSection.pressStart;

                            // In one-team mode HaveHome is checked first, matching the side
                            // Initialize loaded.
                            if ((haveTwoPlayers && side == 0) || (haveTwoPlayers == false && HaveHome()))
                            {
                                matchData.Instance.homeTeam.formation = formacionSelected;
                            }
                            else if ((haveTwoPlayers && side == 1) || (haveTwoPlayers == false && HaveAway()))
                            {
                                matchData.Instance.awayTeam.formation = formacionSelected;
                            }

                            PressToContinue.highlight();
                        }
                        else if (haveTwoPlayers == false)
                        {
                            // A second Select in one-team mode starts the match. In two-team mode
                            // nothing happens here; formacionesPlayerSelect starts the match
                            // instead.
                            EventManager.TriggerEvent("UIStart",
                                EventManager.Instance.GetEventData(null, formacionSelected));

                            // Online mode loads a different scene; both paths fire the same letsgo
                            // and selectedFormation events.
                            if (matchData.Instance.gameMode != matchData.GameMode.Online)
                            {
                                Singleton<transitionVideoManager>.Instance.GoToScene("Soccer Ingame");
                                EventManager.TriggerEvent("letsgo", EventManager.Instance.GetEventData(null, 0));
                                EventManager.TriggerEvent("selectedFormation", EventManager.Instance.GetEventData(null, 0));
                            }
                            
                            else
                            {
                                Singleton<transitionVideoManager>.Instance.GoToScene("Soccer Ingame Online");
                                EventManager.TriggerEvent("letsgo", EventManager.Instance.GetEventData(null, 0));
                                EventManager.TriggerEvent("selectedFormation", EventManager.Instance.GetEventData(null, 0));
                            }
                        }
                    }
                    else if (players.GetButtonDown("Back"))
                    {
                        // Back during browsing leaves the menu only in one-team intCup or wRanking
                        // modes, and sets CommingFromFormationsWorldCup first for intCup. In other
                        // cases it does nothing here. The second GoToScene argument is an integer
                        // from 1 to 4.
                        if (actualMenuSection == menuSection.formacion)
                        {
                            if (haveTwoPlayers == false &&
                                matchData.Instance.gameMode == matchData.GameMode.intCup)
                            {
                                matchData.Instance.CommingFromFormationsWorldCup = true;
                                Singleton<transitionVideoManager>.Instance.GoToScene("WorldCup Menu", UnityEngine.Random.Range(1,5));
                            }

                            if (haveTwoPlayers == false &&
                                matchData.Instance.gameMode == matchData.GameMode.wRanking)
                            {
                                Singleton<transitionVideoManager>.Instance.GoToScene("Main Menu",
                                    UnityEngine.Random.Range(1, 5));
                            }
                        }

                        else if (actualMenuSection == menuSection.pressStart)
                        {
                            // Back after committing reopens the formation step. The formation
                            // already written to matchData stays there until Select is pressed
                            // again.
                            EventManager.TriggerEvent("UICancel",
                                EventManager.Instance.GetEventData(null, formacionSelected));
                            PressToContinue.active();
                            actualMenuSection = menuSection.formacion;
                        }
                    }
                }
            }
        }
        // Incremented after the loop, so input is first accepted in the frame after the timer
        // passes the threshold.
        timerInput += Time.deltaTime;
    }
}
