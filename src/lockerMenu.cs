/*
 * Runs a locker shop driven by Rewired input, switching between a principal screen of category
 * buttons and a five-slot item list for one category. While no transition video plays, Update
 * polls each connected player every frame. Through the shared active_section, selectedUpgrade and
 * upgradeLenght fields, it either moves focus among the category buttons or scrolls, buys, equips
 * and unequips items. Entering a category hides the principal previews and calls ShowUpgrades,
 * which builds slots and preview models via updateItems. Back calls ShowPrincipal, which destroys
 * them and refreshes the principal previews. Item states live in lockerDataContainer.lockerData
 * and are saved with LockerSaverLoader after each change, and coins go through PrefsContainer.
 */
using DG.Tweening;
using Rewired;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manage On Screen Menu Actions
/// </summary>
public class lockerMenu : MonoBehaviour
{
    /// <summary>
    /// Update treats principal as the category screen and any other value as an open item list.
    /// Only jerseys, snickers, balls, cheers and accessories are given texts, prices, images and a
    /// locker type index: snickers 0, jerseys 1, balls 2, cheers 3, accessories 4.
    /// </summary>
    public enum type_section
    {
        principal,
        dailyoffers,
        jerseys,
        snickers,
        balls,
        stadiums,
        managers,
        getsome,
        cheers,
        accessories
    };

    /// <summary>
    /// Its connectedCount is the number of Rewired players, counted from id 0 upward, that Update
    /// polls each frame.
    /// </summary>
    public controllersManager controllersMan;

    /// <summary>
    /// Parent of the category buttons; HidePrincipal turns it off when a category opens and
    /// ShowPrincipal turns it back on.
    /// </summary>
    [Header("Principal")]
    public GameObject PrincipalContainer;

    /// <summary>
    /// Category buttons. Focus is set with highlight() and active() and read back with
    /// isHighlighted(), so Update decides what Right, Left and Select do from whichever button is
    /// highlighted, testing them in a fixed order.
    /// </summary>
    public buttonMenu JerseysButton;
    public buttonMenu SnickersButton;
    public buttonMenu BallsButton;
    public buttonMenu CheersButton;
    public buttonMenu AccessoriesButton;
    public buttonMenu GetSomeButton;
    /// <summary>
    /// Reached with Up from any category button and left with Down to Cheers. Select on it calls
    /// DoAction instead of opening a list.
    /// </summary>
    public buttonMenu ExitButton;

    
    /// <summary>
    /// Holds principal while the category buttons have focus. Otherwise it names the open category,
    /// which picks the data arrays, the locker type index and the slot layout used by updateItems,
    /// Buy and the Select handlers.
    /// </summary>
    public type_section active_section;

    /// <summary>
    /// Scroll hints beside the item list. The left one shows once the window has scrolled past its
    /// first entries, and the right one shows while entries remain after the selection. On the
    /// principal screen they stay hidden, but their materials are still tweened black then white
    /// when focus moves.
    /// </summary>
    public MeshRenderer toLeftArrow;
    public MeshRenderer toRightArrow;


    /// <summary>
    /// Jersey catalogue as parallel arrays: entry k of JerseysTexts, JerseysPrices and
    /// JerseysImages, lockerData.type[1].item[k] and countries[k] all describe the same jersey.
    /// Texts start with a localization key (see ParseLenguage), and prices must parse with
    /// int.Parse. updateItems fills five jersey slots every time, so at least five entries are
    /// needed.
    /// </summary>
    public string[] JerseysTexts;
    public string[] JerseysPrices;
    public Texture[] JerseysImages;

    /// <summary>
    /// Sneaker catalogue, with the same parallel layout and lockerData.type[0]. Equipping entry k
    /// stores matchData.Snickers = k + 1, and 0 means the default sneaker. Non-jersey lists fill
    /// four catalogue slots after the default one, so each non-jersey catalogue needs at least four
    /// entries.
    /// </summary>
    public string[] SnickersTexts;
    public string[] SnickersPrices;
    public Texture[] SnickersImages;

    /// <summary>
    /// Ball catalogue for lockerData.type[2]. Entry k is ball texture k in the previews and is
    /// stored as matchData.Ball = k + 1 when equipped.
    /// </summary>
    public string[] BallsTexts;
    public string[] BallsPrices;
    public Texture[] BallsImages;

    /// <summary>
    /// Cheer catalogue for lockerData.type[3]; equipping entry k stores matchData.Cheer = k + 1.
    /// </summary>
    public string[] CheersTexts;
    public string[] CheersPrices;
    public Texture[] CheersImages;

    /// <summary>
    /// Accessory catalogue for lockerData.type[4]; entry k is accessory id k + 1 for the skinner
    /// and for matchData.Accessory.
    /// </summary>
    public string[] AccessoriesTexts;
    public string[] AccessoriesPrices;
    public Texture[] AccessoriesImages;


    /// <summary>
    /// The five slot buttons of the open list, in screen order, rebuilt by every updateItems call.
    /// For non-jersey lists slot 0 is the default item, and slot s shows catalogue entry
    /// initialItem + s - 1.
    /// </summary>
    List<buttonMenu> upgradeItems;

    /// <summary>
    /// Catalogue index of the focused item within the open category, from 0 to upgradeLenght - 1;
    /// non-jersey lists also use -1 for the default item in slot 0. When it moves past the visible
    /// window, the list scrolls so the selection sits in the last slot.
    /// </summary>
    public int selectedUpgrade;
    /// <summary>
    /// Number of entries in the open category's catalogue. It is set by updateItems and bounds
    /// scrolling to the right.
    /// </summary>
    int upgradeLenght;

    /// <summary>
    /// Purchase feedback: it is hidden when the buy confirmation opens, then activated with its
    /// compra bool set at the end of Buy.
    /// </summary>
    public Animator compradoAnimator;

    /// <summary>
    /// Holds lockerData.type[t].item[k], the state of catalogue entry k in category t: 0 not
    /// bought, 1 bought, 2 equipped. Before equipping, the Select handlers and Buy reset any other
    /// 2 in the category to 1, so a single entry ends up equipped.
    /// </summary>
    public LockerDataContainer lockerDataContainer;

    /// <summary>
    /// countries[0] is used for every non-jersey preview and as the home team country when entering
    /// jerseys or sneakers. In the jersey list, countries[k] is the team for jersey k.
    /// </summary>
    public ScriptableCountry[] countries;

    /// <summary>
    /// One parent per slot. Child 0 of each is that slot's spawned preview, created when
    /// updateItems runs with init and reused on later scroll refreshes.
    /// </summary>
    public GameObject[] playersContainersJerseys;
    public GameObject[] playersContainersSnickers;
    public GameObject[] playersContainersCheers;
    public GameObject[] playersContainersAccesories;


    /// <summary>
    /// Ball preview parents per slot, managed the same way as the player containers.
    /// </summary>
    public GameObject[] ballContainers;

    /// <summary>
    /// Instantiated once per slot for jersey, sneaker, cheer and accessory previews. It must carry
    /// a skinner in its hierarchy, plus Rigidbody and forceAnimation on its root.
    /// </summary>
    public GameObject playerPrefab;

    /// <summary>
    /// Per-slot masks, turned on as previews are built and turned off by ShowPrincipal.
    /// </summary>
    public GameObject[] jerseysMasks;
    public GameObject[] snickersMasks;
    public GameObject[] cheersMasks;
    public GameObject[] accessoriesMasks;
    public GameObject ballPrefab;

    /// <summary>
    /// Previews on the principal screen, dressed by updatePPal from current selections and hidden
    /// while a list is open.
    /// </summary>
    public GameObject playerSnickersPpal;
    public GameObject playerJerseysPpal;
    public GameObject playerCheersPpal;
    public GameObject playerAccessoriesPpal;
    public GameObject ballPpal;

    /// <summary>
    /// Masks shown and hidden together with the matching principal preview.
    /// </summary>
    public GameObject playerSnickersPpalMask;
    public GameObject playerJerseysPpalMask;
    public GameObject playerCheersPpalMask;
    public GameObject playerAccessoriesPpalMask;


    /// <summary>
    /// Five slot objects, each with lockerItem and buttonMenu. Jersey lists use element s for entry
    /// initialItem + s; other lists put the default item in element 0.
    /// </summary>
    public lockerItem[] itemsContainers;

    /// <summary>
    /// Its coins text is set to the new balance in Buy.
    /// </summary>
    public userStats userStatsProfile;

    /// <summary>
    /// Activated when Select lands on an affordable unbought item. Coins and locker data don't
    /// change until Buy runs.
    /// </summary>
    public menumessage buyConfirmation;

    /// <summary>
    /// Animation names for previews. Cheer and accessory slots use element k + 1 for catalogue
    /// entry k, so element 0 goes to the default slot; jersey slots use AccessoryAnimation[k].
    /// </summary>
    public string[] AccessoryAnimation;
    public string[] CheerAnimation;

    /// <summary>
    /// These are localization keys, not display text: updateItems passes the one for the open
    /// category to LanguageManager for the default slot's label.
    /// </summary>
    public string DefaultSnicker = "Regular sneaker";
    public string DefaultBall = "Regular ball";
    public string DefaultCheer = "Regular cheer";
    public string DefaultAccessory = "Regular accessory";


    // Use this for initialization
    void Start()
    {
        // Starts on the category screen with Jerseys focused, which is also where the Right and
        // Left cycle wraps.
        active_section = type_section.principal;
        JerseysButton.highlight();
        // Each principal preview is moved, with its whole hierarchy, onto the OtherSide layer, the
        // same layer every spawned preview gets.
        ChangeLayerRecursively(playerJerseysPpal.transform, "OtherSide");
        ChangeLayerRecursively(playerSnickersPpal.transform, "OtherSide");
        ChangeLayerRecursively(playerCheersPpal.transform, "OtherSide");
        ChangeLayerRecursively(playerAccessoriesPpal.transform, "OtherSide");
        updatePPal();
        // No list is open yet, so neither scroll arrow applies.
        toLeftArrow.gameObject.SetActive(false);
        toRightArrow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Dresses the four principal player previews and the principal ball from current selections.
    /// It runs at Start and again from ShowPrincipal, so changes made in a list appear after Back.
    /// </summary>
    private void updatePPal()
    {
        // matchData.Ball is 1-based with 0 for the default, while loadTextureInSeconds takes a
        // 0-based texture index. For example, Ball 3 loads texture 2, and Ball 0 passes -1, the
        // same value updateItems uses for the default slot.
        StartCoroutine(ballPpal.GetComponentInChildren<ballTextureLoader>().loadTextureInSeconds(Singleton<matchData>.Instance.Ball - 1, 0));
        ScriptableCountry country;
        int index;
        // The jersey preview shows whatever country and index GetRandomJersey returns through its
        // out parameters, not a stored selection.
        lockerDataContainer.GetRandomJersey(out country, out index);
        playerJerseysPpal.GetComponentInChildren<skinner>().initialSetupCustom(country, index);

        lockerDataContainer.SetSnicker();
        // matchData.Snickers goes in as the fourth argument, the same position updateItems uses
        // for sneaker id k + 1.
        playerSnickersPpal.GetComponentInChildren<skinner>().initialSetupCustom(countries[0],2,0,Singleton<matchData>.Instance.Snickers,0);
        playerCheersPpal.GetComponentInChildren<skinner>().initialSetupCustom(countries[0], 0, 0);

        lockerDataContainer.SetAccessory();
        // A positive Accessory is a 1-based accessory id and is shown as is. Otherwise the preview
        // falls back to the fixed id 11; 0 is the value Select and Buy write when unequipping.
        if (Singleton<matchData>.Instance.Accessory > 0)
        {
            playerAccessoriesPpal.GetComponentInChildren<skinner>().initialSetupCustom(countries[0], 2, 0, 0, Singleton<matchData>.Instance.Accessory);
        }
        else
        {
            
            playerAccessoriesPpal.GetComponentInChildren<skinner>().initialSetupCustom(countries[0], 2, 0, 0, 11);
        }
    }

    /// <summary>
    /// Catalogue sizes in locker type order: element t is the item count behind lockerData.type[t],
    /// so element 1 is the jersey count.
    /// </summary>
    public int[] TypesLenght()
    {
        int[] lenghts = new int[5];
        lenghts[0] = SnickersTexts.Length;
        lenghts[1] = JerseysTexts.Length;
        lenghts[2] = BallsTexts.Length;
        lenghts[3] = CheersTexts.Length;
        lenghts[4] = AccessoriesTexts.Length;
        return lenghts;
    }
    /// <summary>
    /// Handles controller input for both screens. The button tests form an else-if chain, so one
    /// player triggers at most one action per frame, but several players polled in the same frame
    /// can each act in turn.
    /// </summary>
    void Update()
    {
        // The video check is part of the loop condition, so no player's input is read while a
        // transition video plays.
        for (int i = 0; i < controllersMan.connectedCount && !Singleton<transitionVideoManager>.Instance.playing; i++)
        {
            Rewired.Player player = ReInput.players.GetPlayer(i);

            if (active_section == type_section.principal)
            {
                // Right moves focus Jerseys, Balls, Snickers, Cheers, Accessories, then wraps from
                // Accessories back to Jerseys. Left walks that order backwards from Cheers down to
                // Jerseys and wraps from Jerseys to Accessories. Because the tests are else-ifs, a
                // single press moves one step only.
                if (player.GetButtonDown("UIRight"))
                {
					if(AccessoriesButton.isHighlighted())
					{
						EventManager.TriggerEvent ("UINext", EventManager.Instance.GetEventData ());
						AccessoriesButton.active();
						JerseysButton.highlight();
						// Flashes the right arrow's material black then white, 0.25 s each, as
						// feedback; leftward moves flash the left arrow instead.
						Sequence deleteSequence = DOTween.Sequence();
						deleteSequence.Append(toRightArrow.material.DOColor(Color.black, 0.25f));
						deleteSequence.Append(toRightArrow.material.DOColor(Color.white, 0.25f));	
					}
                    else if (JerseysButton.isHighlighted())
                    {
                        EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
                        JerseysButton.active();
                        BallsButton.highlight();
						Sequence deleteSequence = DOTween.Sequence();
						deleteSequence.Append(toRightArrow.material.DOColor(Color.black, 0.25f));
						deleteSequence.Append(toRightArrow.material.DOColor(Color.white, 0.25f));	
                    }
                    else if (BallsButton.isHighlighted())
                    {
                        BallsButton.active();
                        SnickersButton.highlight();
                        EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
						Sequence deleteSequence = DOTween.Sequence();
						deleteSequence.Append(toRightArrow.material.DOColor(Color.black, 0.25f));
						deleteSequence.Append(toRightArrow.material.DOColor(Color.white, 0.25f));	
                    }
                    else if (SnickersButton.isHighlighted())
                    {
                        SnickersButton.active();
                        CheersButton.highlight();
                        EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
						Sequence deleteSequence = DOTween.Sequence();
						deleteSequence.Append(toRightArrow.material.DOColor(Color.black, 0.25f));
						deleteSequence.Append(toRightArrow.material.DOColor(Color.white, 0.25f));	
                    }
                } else if (player.GetButtonDown("UILeft"))
                {
                    if (JerseysButton.isHighlighted())
                    {
                        JerseysButton.active();
                        AccessoriesButton.highlight();
                        EventManager.TriggerEvent ("UIPrevious", EventManager.Instance.GetEventData ());
						Sequence deleteSequence = DOTween.Sequence();
						deleteSequence.Append(toLeftArrow.material.DOColor(Color.black, 0.25f));
						deleteSequence.Append(toLeftArrow.material.DOColor(Color.white, 0.25f));	
                    }
                    else if (BallsButton.isHighlighted())
                    {
                        BallsButton.active();
                        JerseysButton.highlight();
                        EventManager.TriggerEvent("UIPrevious", EventManager.Instance.GetEventData());
						Sequence deleteSequence = DOTween.Sequence();
						deleteSequence.Append(toLeftArrow.material.DOColor(Color.black, 0.25f));
						deleteSequence.Append(toLeftArrow.material.DOColor(Color.white, 0.25f));	
                    }
                    else if (SnickersButton.isHighlighted())
                    {
                        SnickersButton.active();
                        BallsButton.highlight();
                        EventManager.TriggerEvent("UIPrevious", EventManager.Instance.GetEventData());
						Sequence deleteSequence = DOTween.Sequence();
						deleteSequence.Append(toLeftArrow.material.DOColor(Color.black, 0.25f));
						deleteSequence.Append(toLeftArrow.material.DOColor(Color.white, 0.25f));	
                    }
                    else if (CheersButton.isHighlighted())
                    {
                        CheersButton.active();
                        SnickersButton.highlight();
                        EventManager.TriggerEvent("UIPrevious", EventManager.Instance.GetEventData());
						Sequence deleteSequence = DOTween.Sequence();
						deleteSequence.Append(toLeftArrow.material.DOColor(Color.black, 0.25f));
						deleteSequence.Append(toLeftArrow.material.DOColor(Color.white, 0.25f));	
                    }
                }
                else if (player.GetButtonDown("UIDown"))
                {
                    // Down only has an effect from Exit, and it hands focus to Cheers.
                    if (ExitButton.isHighlighted())
                    {
                        ExitButton.active();
                        CheersButton.highlight();
                    }
                }
                else if (player.GetButtonDown("UIUp"))
                {
                    // Up works from any category button: all five are reset to their normal look
                    // so that Exit alone is highlighted.
                    if (ExitButton.gameObject.activeInHierarchy)
                    {
                        SnickersButton.active();
                        JerseysButton.active();
                        BallsButton.active();
                        CheersButton.active();
                        AccessoriesButton.active();
                        ExitButton.highlight();
                    }
                }
                else if (player.GetButtonDown("Select"))
                {
                    // Opening a category hides the principal previews first; with Exit focused,
                    // this step and the UISelect event are skipped.
                    if (!ExitButton.isHighlighted())
                    {
                        HidePrincipal();

                        EventManager.TriggerEvent ("UISelect", EventManager.Instance.GetEventData ());
                    }

                    // The focused button decides the section. active_section must be set before
                    // ShowUpgrades below, because updateItems reads it to pick arrays and layout.
                    if (JerseysButton.isHighlighted())
                    {
                        JerseysButton.select();
                        this.active_section = type_section.jerseys;
						// Jersey and sneaker lists reset the home team's country to countries[0].
						Singleton<matchData>.Instance.homeTeam.country = countries[0];
                        EventManager.TriggerEvent ("lockerJerseys", EventManager.Instance.GetEventData ());
                    }
                    else if (SnickersButton.isHighlighted())
                    {
                        SnickersButton.select();
                        active_section = type_section.snickers;
						Singleton<matchData>.Instance.homeTeam.country = countries[0];
						EventManager.TriggerEvent ("lockerSnickers", EventManager.Instance.GetEventData ());
                    }
                    else if (BallsButton.isHighlighted())
                    {
                        BallsButton.select();
                        active_section = type_section.balls;
						EventManager.TriggerEvent ("lockerBalls", EventManager.Instance.GetEventData ());

                    }
                    else if (CheersButton.isHighlighted())
                    {
                        CheersButton.select();
                        active_section = type_section.cheers;
						EventManager.TriggerEvent ("lockerCheers", EventManager.Instance.GetEventData ());
                    }
					else if (AccessoriesButton.isHighlighted())
					{
						AccessoriesButton.select();
						active_section = type_section.accessories;
						EventManager.TriggerEvent ("lockerAccessories", EventManager.Instance.GetEventData ());
					}

                    // ShowUpgrades builds the list for the section just set. Exit instead runs the
                    // button's own action and leaves active_section at principal.
                    if (!ExitButton.isHighlighted())
                    {
                        ShowUpgrades();
                    }
                    else
                    {
                        this.ExitButton.DoAction();
                    }
                  
                }
            } else
            {
                
                // Back re-highlights the category button of the list being closed, so focus
                // returns to where the player entered. It then resets the section and rebuilds the
                // principal screen.
                if (player.GetButtonDown("Back"))
                {
                    //Go back to the principal menu
                    if(active_section == type_section.jerseys)
                    {
                        JerseysButton.highlight();
                    }
                    else if (active_section == type_section.snickers)
                    {
                        SnickersButton.highlight();
                    }
                    else if (active_section == type_section.balls)
                    {
                        BallsButton.highlight();
                    }
                    else if (active_section == type_section.cheers)
                    {
                        CheersButton.highlight();
                    }
                    else if (active_section == type_section.accessories)
                    {
                        AccessoriesButton.highlight();
                    }
                    this.active_section = type_section.principal;
                    EventManager.TriggerEvent ("UICancel", EventManager.Instance.GetEventData ());
                    ShowPrincipal();


                } else if (player.GetButtonDown("UIRight") && this.active_section == type_section.jerseys)
                {
                    // Jersey list, Right: index 0 lives in slot 0 and five slots are visible, so
                    // the window scrolls once selectedUpgrade passes 4. Example with 8 jerseys:
                    // going from 4 to 5 calls updateItems(1), which shows entries 1 to 5,
                    // highlights the last slot and turns the left arrow on. At 7 the right arrow
                    // turns off.
                    if (selectedUpgrade < upgradeLenght - 1)
                    {
                        selectedUpgrade++;

                        if (selectedUpgrade - 4 > 0)
                        {
                            if (!toLeftArrow.gameObject.activeInHierarchy)
                            {
                                toLeftArrow.gameObject.SetActive(true);
                            }
                        } else
                        {
                            toLeftArrow.gameObject.SetActive(false);
                        }

                        if (selectedUpgrade >= upgradeLenght - 1)
                        {
                            toRightArrow.gameObject.SetActive(false);
                        } else
                        {
                            if (!toRightArrow.gameObject.activeInHierarchy)
                            {
                                toRightArrow.gameObject.SetActive(true);
                            }
                        }

                        if (selectedUpgrade > 4)
                        {
                            updateItems(selectedUpgrade - 4);
                            upgradeItems[upgradeItems.Count - 1].highlight();
                        }
                        else
                        {
                            if (selectedUpgrade > 0)
                            {
                                // Without scrolling, focus steps one slot right: the previous slot
                                // returns to normal and the new one is highlighted.
                                upgradeItems[selectedUpgrade - 1].active();
                            }
                            upgradeItems[selectedUpgrade].highlight();
                        }
                        EventManager.TriggerEvent("UINextTeam", EventManager.Instance.GetEventData());
                    }
                }
                else if (player.GetButtonDown("UIRight") && this.active_section != type_section.jerseys)
                {
                    // Other lists, Right: slot 0 holds the default item (index -1), so entry k
                    // sits in slot k + 1 and the window scrolls once selectedUpgrade passes 3.
                    // Example: going from 3 to 4 calls updateItems(1), which shows entries 0 to 4
                    // and highlights the last slot. From -1 to 0, slot 0 is reset and slot 1
                    // highlighted.
                    if (selectedUpgrade < upgradeLenght - 1)
                    {
                        selectedUpgrade++;

                        if (selectedUpgrade - 3 > 0)
                        {
                            if (!toLeftArrow.gameObject.activeInHierarchy)
                            {
                                toLeftArrow.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            toLeftArrow.gameObject.SetActive(false);
                        }

                        if (selectedUpgrade >= upgradeLenght - 1)
                        {
                            toRightArrow.gameObject.SetActive(false);
                        }
                        else
                        {
                            if (!toRightArrow.gameObject.activeInHierarchy)
                            {
                                toRightArrow.gameObject.SetActive(true);
                            }
                        }

                        if (selectedUpgrade > 3)
                        {
                            updateItems(selectedUpgrade - 3);
                            upgradeItems[upgradeItems.Count - 1].highlight();
                        }
                        else
                        {
                            if (selectedUpgrade > -1)
                            {
                                upgradeItems[selectedUpgrade].active();
                            }
                            upgradeItems[selectedUpgrade + 1].highlight();
                        }
                        EventManager.TriggerEvent("UINextTeam", EventManager.Instance.GetEventData());
                    }
                }
                else if (player.GetButtonDown("UILeft") && this.active_section == type_section.jerseys)
                {
                    // Jersey list, Left: while selectedUpgrade is 4 or more after the step, the
                    // window is rebuilt to end at the selection, so the selection stays in the
                    // last slot; for example, 6 to 5 calls updateItems(1). Below that, the focused
                    // slot equals the index and the slot to its right is reset.
                    if (selectedUpgrade > 0)
                    {
                        selectedUpgrade--;

                        if (selectedUpgrade - 4 > 0)
                        {
                            if (!toLeftArrow.gameObject.activeInHierarchy)
                            {
                                toLeftArrow.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            toLeftArrow.gameObject.SetActive(false);
                        }

                        if (selectedUpgrade >= upgradeLenght - 1)
                        {
                            toRightArrow.gameObject.SetActive(false);
                        }
                        else
                        {
                            if (!toRightArrow.gameObject.activeInHierarchy)
                            {
                                toRightArrow.gameObject.SetActive(true);
                            }
                        }

                        if (selectedUpgrade - 3 > 0)
                        {
                            updateItems(selectedUpgrade - 4);
                            upgradeItems[upgradeItems.Count - 1].highlight();
                        }
                        else
                        {
                            upgradeItems[selectedUpgrade].highlight();
                            if (selectedUpgrade + 1 < upgradeItems.Count)
                            {
                                upgradeItems[selectedUpgrade + 1].active();
                            }
                        }

                        EventManager.TriggerEvent("UIPrevTeam", EventManager.Instance.GetEventData());
                    }
                }
                else if (player.GetButtonDown("UILeft") && this.active_section != type_section.jerseys)
                {
                    // Other lists, Left, down to the default item at -1. From 3 upward the window
                    // is rebuilt to end at the selection; for example, 4 to 3 calls updateItems(0)
                    // and highlights slot 4, which is entry 3. Below that, slot selectedUpgrade +
                    // 1 is highlighted and the slot to its right is reset.
                    if (selectedUpgrade > -1)
                    {
                        selectedUpgrade--;

                        if (selectedUpgrade - 3 > 0)
                        {
                            if (!toLeftArrow.gameObject.activeInHierarchy)
                            {
                                toLeftArrow.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            toLeftArrow.gameObject.SetActive(false);
                        }

                        if (selectedUpgrade >= upgradeLenght - 1)
                        {
                            toRightArrow.gameObject.SetActive(false);
                        }
                        else
                        {
                            if (!toRightArrow.gameObject.activeInHierarchy)
                            {
                                toRightArrow.gameObject.SetActive(true);
                            }
                        }
                       
                        if (selectedUpgrade-2 > 0)
                        {
                            updateItems(selectedUpgrade-3);
                            upgradeItems[upgradeItems.Count - 1].highlight();
                        }
                        else
                        {
                            upgradeItems[selectedUpgrade + 1].highlight();
                            if (selectedUpgrade + 1 < upgradeItems.Count)
                            {
                                upgradeItems[selectedUpgrade + 2].active();
                            }
                        }
                        EventManager.TriggerEvent("UIPrevTeam", EventManager.Instance.GetEventData());
                    }
                }
                else if (player.GetButtonDown("Select") && active_section == type_section.jerseys)
                {
                    // Select in the jersey list works on lockerData.type[1] with JerseysPrices. An
                    // unbought entry opens the confirmation only when the stored coin balance
                    // covers its int.Parse price; otherwise lockerNoSePuedeComprar fires.
                    string[] prices = new string[upgradeLenght];
                    int index = 0;

                    prices = JerseysPrices;
                    index = 1;
                    
                    if (lockerDataContainer.lockerData.type[index].item[selectedUpgrade] == 0)
                    {

                        int coins = PrefsContainer.Instance.GetInt("Coins", 0);

                        if (coins >= int.Parse(prices[selectedUpgrade]))
                        {
                            compradoAnimator.gameObject.SetActive(false);
                            buyConfirmation.gameObject.SetActive(true);                      
                        }
                        else
                        {
                            EventManager.TriggerEvent ("lockerNoSePuedeComprar", EventManager.Instance.GetEventData ());
                        } 
                    }
                    else if (lockerDataContainer.lockerData.type[index].item[selectedUpgrade] == 1 && active_section != type_section.jerseys)
                    {
                        for (int j = 0; j < lockerDataContainer.lockerData.type[index].item.Length; j++)
                        {
                            if (lockerDataContainer.lockerData.type[index].item[j] == 2)
                            {
                                lockerDataContainer.lockerData.type[index].item[j] = 1;
                            }
                        }

                        for (int j = 0; j < upgradeItems.Count; j++)
                        {
                            if (upgradeItems[j].GetComponent<lockerItem>().IsEquiped())
                            {
                                upgradeItems[j].GetComponent<lockerItem>().Buy();
                            }
                        }
                        lockerItem li;
                        if (selectedUpgrade > 4)
                        {
                            li = upgradeItems[upgradeItems.Count - 1].GetComponent<lockerItem>();
                        } else
                        {
                            li = upgradeItems[selectedUpgrade].GetComponent<lockerItem>();
                        }
                        li.Equip();

                        lockerDataContainer.lockerData.type[index].item[selectedUpgrade] = 2;

                        EventManager.TriggerEvent ("lockerEquipado", EventManager.Instance.GetEventData ());
                        LockerSaverLoader.SaveData(lockerDataContainer.lockerData);
                    }
                    else if (lockerDataContainer.lockerData.type[index].item[selectedUpgrade] == 2)
                    {
                        // An equipped jersey is set back to state 1 and its slot shown as owned.
                        // The slot is the last one once the window has scrolled (index over 4),
                        // otherwise slot selectedUpgrade.
                        lockerItem li;
                        if (selectedUpgrade > 4)
                        {
                            li = upgradeItems[upgradeItems.Count - 1].GetComponent<lockerItem>();
                        } else
                        {
                            li = upgradeItems[selectedUpgrade].GetComponent<lockerItem>();
                        }
                        li.Buy();
                        lockerDataContainer.lockerData.type[index].item[selectedUpgrade] = 1;
                        LockerSaverLoader.SaveData(lockerDataContainer.lockerData);
                    }
                }
                else if (player.GetButtonDown("Select") && active_section != type_section.jerseys)
                {
                    // Select in other lists: the section picks the prices array and the
                    // lockerData.type index, in TypesLenght order.
                    string[] prices = new string[upgradeLenght];
                    int index = 0;
                    if (active_section == type_section.snickers)
                    {
                        prices = SnickersPrices;
                        index = 0;
                    }
                    else if (active_section == type_section.balls)
                    {
                        prices = BallsPrices;
                        index = 2;
                    }
                    else if (active_section == type_section.cheers)
                    {
                        prices = CheersPrices;
                        index = 3;
                    }
                    else if (active_section == type_section.accessories)
                    {
                        prices = AccessoriesPrices;
                        index = 4;
                    }

                    // The default slot has no catalogue entry or price, so Buy runs directly. With
                    // selectedUpgrade at -1 it charges 0 coins, leaves every entry of the category
                    // unequipped and sets the matching matchData value to 0.
                    if (selectedUpgrade == -1)
                    {
                        Buy();
                    }
                    else
                    {
                        // Unbought entry: the same affordability check as for jerseys, using the
                        // section's prices.
                        if (lockerDataContainer.lockerData.type[index].item[selectedUpgrade] == 0)
                        {

                            int coins = PrefsContainer.Instance.GetInt("Coins", 0);

                            if (coins >= int.Parse(prices[selectedUpgrade]))
                            {
                                compradoAnimator.gameObject.SetActive(false);
                                buyConfirmation.gameObject.SetActive(true);                               
                            }
                            else
                            {
                                EventManager.TriggerEvent ("lockerNoSePuedeComprar", EventManager.Instance.GetEventData ());
                            }					
                        }
                        else if (lockerDataContainer.lockerData.type[index].item[selectedUpgrade] == 1)
                        {
                            // Equipping an owned entry: every other equipped entry of the category
                            // drops to 1 in the data, and every visible slot shown as equipped
                            // switches to owned, before the chosen slot is equipped.
                            for (int j = 0; j < lockerDataContainer.lockerData.type[index].item.Length; j++)
                            {
                                if (lockerDataContainer.lockerData.type[index].item[j] == 2)
                                {
                                    lockerDataContainer.lockerData.type[index].item[j] = 1;
                                }
                            }

                            for (int j = 0; j < upgradeItems.Count; j++)
                            {
                                if (upgradeItems[j].GetComponent<lockerItem>().IsEquiped())
                                {
                                    upgradeItems[j].GetComponent<lockerItem>().Buy();
                                }
                            }
                            lockerItem li;

                            // The focused slot is the last one after scrolling (index over 3),
                            // otherwise slot selectedUpgrade + 1 because of the default slot.
                            if (selectedUpgrade > 3)
                            {
                                li = upgradeItems[upgradeItems.Count - 1].GetComponent<lockerItem>();
                            }
                            else
                            {
                                li = upgradeItems[selectedUpgrade + 1].GetComponent<lockerItem>();
                            }
                            li.Equip();

                            // matchData stores the 1-based catalogue position, which updatePPal
                            // and the previews read back. For example, equipping sneaker entry 2
                            // stores Snickers = 3.
                            if (active_section == type_section.balls)
                            {
                                Singleton<matchData>.Instance.Ball = selectedUpgrade + 1;
                            }
                            if (active_section == type_section.snickers)
                            {
                                Singleton<matchData>.Instance.Snickers = selectedUpgrade + 1;
                            }
                            if (active_section == type_section.cheers)
                            {
                                Singleton<matchData>.Instance.Cheer = selectedUpgrade + 1;
                            }
                            if (active_section == type_section.accessories)
                            {
                                Singleton<matchData>.Instance.Accessory = selectedUpgrade + 1;
                            }
                            if (active_section == type_section.managers)
                            {
                            }

                            // The new state is saved immediately with LockerSaverLoader.
                            lockerDataContainer.lockerData.type[index].item[selectedUpgrade] = 2;
                            EventManager.TriggerEvent ("lockerEquipado", EventManager.Instance.GetEventData ());
                            LockerSaverLoader.SaveData(lockerDataContainer.lockerData);
                        }
                        else if (lockerDataContainer.lockerData.type[index].item[selectedUpgrade] == 2)
                        {
                            // Unequipping: the entry returns to state 1 and the matchData value to
                            // 0, the default. When the window hasn't scrolled, the default slot is
                            // shown as equipped again.
                            lockerItem li;

                            if (selectedUpgrade > 3)
                            {
                                li = upgradeItems[upgradeItems.Count - 1].GetComponent<lockerItem>();
                            }
                            else
                            {
                                li = upgradeItems[selectedUpgrade + 1].GetComponent<lockerItem>();
                                upgradeItems[0].GetComponent<lockerItem>().Equip(); 
                            }
                            li.Buy();
                            lockerDataContainer.lockerData.type[index].item[selectedUpgrade] = 1;
                            LockerSaverLoader.SaveData(lockerDataContainer.lockerData);

                            if (active_section == type_section.balls)
                            {
                                Singleton<matchData>.Instance.Ball = 0;
                            }
                            if (active_section == type_section.snickers)
                            {
                                Singleton<matchData>.Instance.Snickers = 0;
                            }
                            if (active_section == type_section.cheers)
                            {
                                Singleton<matchData>.Instance.Cheer = 0;
                            }
                            if (active_section == type_section.accessories)
                            {
                                Singleton<matchData>.Instance.Accessory = 0;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Completes a purchase for the focused item, or equips the default item when selectedUpgrade
    /// is -1. It picks the section's prices and type index, marks the focused slot bought, deducts
    /// coins and refreshes through BuyCoroutine, then records the state and saves. Non-jersey
    /// purchases are equipped straight away (state 2 and matchData set), while a bought jersey is
    /// only stored as 1. Buy reads the balance but doesn't compare it with the price.
    /// </summary>
    public void Buy()
    {
        string[] prices = new string[upgradeLenght];
        int index = 0;
        if (active_section == type_section.jerseys)
        {
            prices = JerseysPrices;
            index = 1;
        }
        else if (active_section == type_section.snickers)
        {
            prices = SnickersPrices;
            index = 0;
        }
        else if (active_section == type_section.balls)
        {
            prices = BallsPrices;
            index = 2;
        }
        else if (active_section == type_section.cheers)
        {
            prices = CheersPrices;
            index = 3;
        }
        else if (active_section == type_section.accessories)
        {
            prices = AccessoriesPrices;
            index = 4;
        }

        // The balance before the deduction, used only for the displayed text; BuyCoroutine reads
        // and stores the balance again.
        int coins = PrefsContainer.Instance.GetInt("Coins", 0);

        lockerItem li;
        // Same slot mapping as the Select handlers: the last slot once the window has scrolled
        // (index over 4 for jerseys, over 3 otherwise). Otherwise it is the index itself for
        // jerseys, or index + 1 for other lists, which maps -1 to the default slot 0.
        if (selectedUpgrade > 4 && active_section == type_section.jerseys)
        {
            li = upgradeItems[upgradeItems.Count - 1].GetComponent<lockerItem>();
        }
        else if (selectedUpgrade > 3 && active_section != type_section.jerseys)
        {
            li = upgradeItems[upgradeItems.Count - 1].GetComponent<lockerItem>();
        }
        else if (active_section == type_section.jerseys)
        {
            li = upgradeItems[selectedUpgrade].GetComponent<lockerItem>();
        }
        else
        {
            li = upgradeItems[selectedUpgrade + 1].GetComponent<lockerItem>();
        }
        li.Buy();

        if (selectedUpgrade != -1)
        {
            // Example: with 500 coins and a price of "200", the label shows 300 and
            // BuyCoroutine(200) stores 300.
            userStatsProfile.coins.text = string.Format("{0}", coins - int.Parse(prices[selectedUpgrade]));
            BuyCoroutine(int.Parse(prices[selectedUpgrade]));
        }
        else
        {
            BuyCoroutine(0);
        }

        // Non-jersey purchases equip the new item right away, using the same clear-then-equip
        // steps as the Select handler. With -1, no entry is set to 2, which leaves the default
        // equipped.
        if (active_section != type_section.jerseys)
        {
            for (int i = 0; i < lockerDataContainer.lockerData.type[index].item.Length; i++)
            {
                if (lockerDataContainer.lockerData.type[index].item[i] == 2)
                {
                    lockerDataContainer.lockerData.type[index].item[i] = 1;
                }
            }

            for (int i = 0; i < upgradeItems.Count; i++)
            {
                if (upgradeItems[i].GetComponent<lockerItem>().IsEquiped())
                {
                    upgradeItems[i].GetComponent<lockerItem>().Buy();
                }
            }
            li.Equip();

            if (active_section == type_section.balls)
            {
                Singleton<matchData>.Instance.Ball = selectedUpgrade + 1;
            }
            if (active_section == type_section.snickers)
            {
                Singleton<matchData>.Instance.Snickers = selectedUpgrade + 1;
            }
            if (active_section == type_section.cheers)
            {
                Singleton<matchData>.Instance.Cheer = selectedUpgrade + 1;
            }
            if (active_section == type_section.accessories)
            {
                Singleton<matchData>.Instance.Accessory = selectedUpgrade + 1;
            }
            if (active_section == type_section.managers)
            {
            }

            if (selectedUpgrade != -1)
            {
                lockerDataContainer.lockerData.type[index].item[selectedUpgrade] = 2;
            }


        }
        else
        {
            if (selectedUpgrade != -1)
            {
                lockerDataContainer.lockerData.type[index].item[selectedUpgrade] = 1;
            }
        }

        // Saves the locker data, then plays the purchase feedback.
        LockerSaverLoader.SaveData(lockerDataContainer.lockerData);
        compradoAnimator.gameObject.SetActive(true);
        compradoAnimator.SetBool("compra", true);
    }
    /// <summary>
    /// Runs synchronously. It subtracts price from the stored Coins (0 for the default item) and
    /// writes the result back with SetInt, passing true as the third argument. It then rebuilds the
    /// visible window with the same slot mapping as Buy and re-highlights the focused slot, so
    /// affordability states 0 and 3 reflect the new balance.
    /// </summary>
    void BuyCoroutine(int price)
    {
        int coins = PrefsContainer.Instance.GetInt("Coins", 0);
        coins -= price;
        PrefsContainer.Instance.SetInt("Coins", coins, true);

        if (active_section != type_section.principal)
        { 
            if (selectedUpgrade > 4 && active_section == type_section.jerseys)
            {
                updateItems(selectedUpgrade - 4);
                upgradeItems[upgradeItems.Count - 1].GetComponent<buttonMenu>().highlight();
            }
            else if (selectedUpgrade > 3 && active_section != type_section.jerseys)
            {
                updateItems(selectedUpgrade - 3);
                upgradeItems[upgradeItems.Count - 1].GetComponent<buttonMenu>().highlight();
            }
            else if (active_section == type_section.jerseys)
            {
                updateItems(0);
                upgradeItems[selectedUpgrade].GetComponent<buttonMenu>().highlight();
            }
            else
            {
                updateItems(0);
                upgradeItems[selectedUpgrade + 1].GetComponent<buttonMenu>().highlight();
            }

        }
    }

    /// <summary>
    /// Opens the list for active_section, which the caller must already have set. updateItems(0,
    /// true) clears old previews and spawns new ones. Focus then starts at slot 0, which is jersey
    /// 0 in the jersey list and the default item (-1) in others. The right arrow appears only when
    /// entries lie beyond the first window: more than 5 jerseys, or more than 4 entries elsewhere,
    /// because the default takes a slot.
    /// </summary>
    void ShowUpgrades()
    {
        if (active_section == type_section.jerseys)
        {
            updateItems(0,true);
            selectedUpgrade = 0;
            if (upgradeLenght > 5)
            {
                toRightArrow.gameObject.SetActive(true);
            }
        } else
        {
            updateItems(0,true);
            selectedUpgrade = -1;
            if (upgradeLenght > 4)
            {
                toRightArrow.gameObject.SetActive(true);
            }
        }
        upgradeItems[0].highlight();
    }
    /// <summary>
    /// Fills the five slots with the window starting at catalogue index initialItem and keeps the
    /// previews in step. With init it first destroys existing previews and instantiates new ones;
    /// otherwise it reuses child 0 of each container and only re-dresses it. It also sets
    /// upgradeLenght and rebuilds upgradeItems, which the scrolling and Select code index into.
    /// </summary>
    void updateItems(int initialItem, bool init = false)
    {
        // Destroy is deferred to the end of the frame, so the init path below instantiates fresh
        // previews instead of reading child 0.
        if (init)
        {
            for (int i = 0; i < playersContainersJerseys.Length; i++)
            {
                if (playersContainersJerseys[i] != null && playersContainersJerseys[i].transform.childCount > 0)
                {
                    Destroy(playersContainersJerseys[i].transform.GetChild(0).gameObject);
                }
            }
            for (int i = 0; i < playersContainersSnickers.Length; i++)
            {
                if (playersContainersSnickers[i] != null && playersContainersSnickers[i].transform.childCount > 0)
                {
                    Destroy(playersContainersSnickers[i].transform.GetChild(0).gameObject);
                }
            }
            for (int i = 0; i < ballContainers.Length; i++)
            {
                if (ballContainers[i] != null && ballContainers[i].transform.childCount > 0)
                {
                    Destroy(ballContainers[i].transform.GetChild(0).gameObject);
                }
            }
            for (int i = 0; i < playersContainersCheers.Length; i++)
            {
                if (playersContainersCheers[i] != null && playersContainersCheers[i].transform.childCount > 0)
                {
                    Destroy(playersContainersCheers[i].transform.GetChild(0).gameObject);
                }
            }
            for (int i = 0; i < playersContainersAccesories.Length; i++)
            {
                if (playersContainersAccesories[i] != null && playersContainersAccesories[i].transform.childCount > 0)
                {
                    Destroy(playersContainersAccesories[i].transform.GetChild(0).gameObject);
                }
            }
        }
        // The texts, images and prices arrays chosen below are parallel, so the same index
        // addresses one catalogue entry in each.
        upgradeLenght = 0;
        if (active_section == type_section.jerseys)
        {
            upgradeLenght = JerseysTexts.Length;
        }
        else if (active_section == type_section.snickers)
        {
            upgradeLenght = SnickersTexts.Length;
        }
        else if (active_section == type_section.balls)
        {
            upgradeLenght = BallsTexts.Length;
        }
        else if (active_section == type_section.cheers)
        {
            upgradeLenght = CheersTexts.Length;
        }
        else if (active_section == type_section.accessories)
        {
            upgradeLenght = AccessoriesTexts.Length;
        }



        string[] texts = new string[upgradeLenght];
        if (active_section == type_section.jerseys)
        {
            texts = JerseysTexts;
        }
        else if (active_section == type_section.snickers)
        {
            texts = SnickersTexts;
        }
        else if (active_section == type_section.balls)
        {
            texts = BallsTexts;
        }
        else if (active_section == type_section.cheers)
        {
            texts = CheersTexts;
        }
        else if (active_section == type_section.accessories)
        {
            texts = AccessoriesTexts;
        }

        Texture[] images = new Texture[upgradeLenght];
        if (active_section == type_section.jerseys)
        {
            images = JerseysImages;
        }
        else if (active_section == type_section.snickers)
        {
            images = SnickersImages;
        }
        else if (active_section == type_section.balls)
        {
            images = BallsImages;
        }
        else if (active_section == type_section.cheers)
        {
            images = CheersImages;
        }
        else if (active_section == type_section.accessories)
        {
            images = AccessoriesImages;
        }

        string[] prices = new string[upgradeLenght];
        if (active_section == type_section.jerseys)
        {
            prices = JerseysPrices;
        }
        else if (active_section == type_section.snickers)
        {
            prices = SnickersPrices;
        }
        else if (active_section == type_section.balls)
        {
            prices = BallsPrices;
        }
        else if (active_section == type_section.cheers)
        {
            prices = CheersPrices;
        }
        else if (active_section == type_section.accessories)
        {
            prices = AccessoriesPrices;
        }

        // A fresh list on each call; slots are added in screen order.
        upgradeItems = new List<buttonMenu>();

        // Locker type index, in TypesLenght order.
        int index = 0;
        if (active_section == type_section.jerseys)
        {
            index = 1;
        }
        else if (active_section == type_section.snickers)
        {
            index = 0;
        }
        else if (active_section == type_section.balls)
        {
            index = 2;
        }
        else if (active_section == type_section.cheers)
        {
            index = 3;
        }
        else if (active_section == type_section.accessories)
        {
            index = 4;
        }


        if (active_section != type_section.jerseys)
        {
            
            // True when any catalogue entry of this category is in state 2. In that case the
            // default slot is shown as owned (1) rather than equipped (2).
            bool equiped = false;
            for (int j = 0; j < upgradeLenght; j++)
            {
                if (lockerDataContainer.lockerData.type[index].item[j] == 2)
                {
                    equiped = true;
                }
            }

            // i runs from -1 to 3: slot i + 1 shows catalogue entry i + initialItem, and a
            // negative value means the default item. With initialItem 1, the slots show entries 0
            // to 4 and no default.
            for (int i = -1; i<4; i++)
            {
                GameObject itemG = itemsContainers[i+1].gameObject;
                itemG.SetActive(true);
                int state = 0;
                // Unbought entries show state 0 when the stored coins cover the price and 3 when
                // they don't; for example, 150 coins against "200" gives 3. Other entries show
                // their stored state.
                if (i + initialItem >= 0 && lockerDataContainer.lockerData.type[index].item[i + initialItem] == 0)
                {
                    int coins = PrefsContainer.Instance.GetInt("Coins", 0);

                    if (coins >= int.Parse(prices[i+initialItem]))
                    {
                        state = 0;
                    }
                    else
                    {
                        state = 3;
                    }

                } else if (i+ initialItem >= 0)
                {
                    state = lockerDataContainer.lockerData.type[index].item[i + initialItem];
                }
                else
                {
                    if (equiped)
                    {
                        state = 1;
                    } else
                    {
                        state = 2;
                    }
                }
                string type = string.Empty;
                if (active_section == type_section.snickers)
                {
                    type = this.DefaultSnicker;
                }
                else if (active_section == type_section.balls)
                {
                    type = this.DefaultBall;
                }
                else if (active_section == type_section.cheers)
                {
                    type = this.DefaultCheer;
                }
                else if (active_section == type_section.accessories)
                {
                    type = this.DefaultAccessory;
                }
                // The default slot gets the localized default label, no image and the price "0".
                if (i + initialItem < 0)
                {
                    itemG.GetComponent<lockerItem>().Fill(SmartLocalization.LanguageManager.Instance.GetTextValue(type), null, 0.ToString(), state);
                }
                else
                {
                    itemG.GetComponent<lockerItem>().Fill(ParseLenguage(texts[i + initialItem]), images[i + initialItem], prices[i + initialItem], state);
                }

                itemG.GetComponent<buttonMenu>().active();

                upgradeItems.Add(itemG.GetComponent<buttonMenu>());

                 // Each section's previews use the containers and masks of slot i + 1. Sneaker
                 // previews pass sneaker id entry + 1, and the default slot is set up without one.
                 if (active_section == type_section.snickers)
                {
                    GameObject player;
                    if (init)
                    {
                        player = Instantiate(playerPrefab, playersContainersSnickers[i + 1].transform);
                    }
                    else
                    {
                        player = playersContainersSnickers[i + 1].transform.GetChild(0).gameObject;
                    }

                    if (i + initialItem >= 0)
                    {
                        player.GetComponentInChildren<skinner>().initialSetupCustom(countries[0], 0, 0, (i + initialItem)+1);
                    } else
                    {
                        player.GetComponentInChildren<skinner>().initialSetupCustom(countries[0], 0, 0);
                    }

                    player.GetComponent<Rigidbody>().isKinematic = true;
                    ChangeLayerRecursively(player.transform, "OtherSide");

                    snickersMasks[i + 1].gameObject.SetActive(true);
                } else if (active_section == type_section.balls)
                {
                    GameObject ball;
                    if (init)
                    {
                        ball = Instantiate(ballPrefab, ballContainers[i + 1].transform);
                    }
                    else
                    {
                        ball = ballContainers[i + 1].transform.GetChild(0).gameObject;
                    }
                    ball.SetActive(true);
                    // The ball texture index is the catalogue entry, or -1 for the default. A
                    // coroutine started on this component loads it after a 0.1 s delay.
                    if (i + initialItem < 0)
                    {
                        StartCoroutine(ball.GetComponentInChildren<ballTextureLoader>().loadTextureInSeconds(-1, 0.1f));
                    }
                    else
                    {
                        StartCoroutine(ball.GetComponentInChildren<ballTextureLoader>().loadTextureInSeconds(i + initialItem, 0.1f));
                    }

                } else if (active_section == type_section.cheers)
                {
                    GameObject player;
                    if (init)
                    {
                        player = Instantiate(playerPrefab, playersContainersCheers[i + 1].transform);
                    } else
                    {
                        player = playersContainersCheers[i + 1].transform.GetChild(0).gameObject;
                    }
                  

                    if (i + initialItem >= 0)
                    {
							player.GetComponentInChildren<skinner>().initialSetupCustom(countries[0], 0, 0);
                    }
                    else
                    {
                        player.GetComponentInChildren<skinner>().initialSetupCustom(countries[0], 0, 0);
                    }
                    player.GetComponent<Rigidbody>().isKinematic = true;

                    // Cheer previews are dressed the same for every entry; the cheer shows only
                    // through CheerAnimation[entry + 1], and no animation is forced for entries
                    // past the array's end.
                    if (i + initialItem+1 < CheerAnimation.Length)
                    {

                        player.GetComponent<forceAnimation>().animation = CheerAnimation[i + initialItem + 1];
                        player.GetComponent<forceAnimation>().Animate();
                    }
                    ChangeLayerRecursively(player.transform, "OtherSide");
                    cheersMasks[i + 1].gameObject.SetActive(true);
                } else if (active_section == type_section.accessories)
                {
                    GameObject player;
                    if (init)
                    {
                        player = Instantiate(playerPrefab, playersContainersAccesories[i + 1].transform);
                    }
                    else
                    {
                        player = playersContainersAccesories[i + 1].transform.GetChild(0).gameObject;
                    }


                    // Accessory id entry + 1 goes in the fifth argument, matching
                    // matchData.Accessory. Entries beyond AccessoryAnimation get a random
                    // animation.
                    if (i + initialItem >= 0)
                    {
						player.GetComponentInChildren<skinner>().initialSetupCustom(countries[0], 0, 0, 0, (i + initialItem ) + 1);
                    }
                    else
                    {
                        player.GetComponentInChildren<skinner>().initialSetupCustom(countries[0], 0, 0);
                    }
                    player.GetComponent<Rigidbody>().isKinematic = true;

                    if (i + initialItem + 1 < AccessoryAnimation.Length)
                    {

                        player.GetComponent<forceAnimation>().animation = AccessoryAnimation[i + initialItem + 1];
                        player.GetComponent<forceAnimation>().Animate();
                    }
                    else
                    {
                        player.GetComponent<forceAnimation>().animation = AccessoryAnimation[Random.Range(0,AccessoryAnimation.Length)];
                        player.GetComponent<forceAnimation>().Animate();
                    }
                    ChangeLayerRecursively(player.transform, "OtherSide");
                    accessoriesMasks[i + 1].gameObject.SetActive(true);
                }


            }
        } else if (active_section == type_section.jerseys)
        {
            // Jersey lists have no default slot: slot i shows entry i + initialItem directly, with
            // the same 0 or 3 affordability rule.
            for (int i = 0; i < 5; i++)
            {
                GameObject itemG = itemsContainers[i].gameObject;
                itemG.SetActive(true);
                int state = 0;
                if (lockerDataContainer.lockerData.type[index].item[i + initialItem] == 0)
                {
                    int coins = PrefsContainer.Instance.GetInt("Coins", 0);

                    if (coins >= int.Parse(prices[i + initialItem]))
                    {
                        state = 0;
                    }
                    else
                    {
                        state = 3;
                    }

                }
                else
                {
                    state = lockerDataContainer.lockerData.type[index].item[i + initialItem];
                }
                


                itemG.GetComponent<lockerItem>().Fill(ParseLenguage(texts[i + initialItem]), images[i + initialItem], prices[i + initialItem], state);
                itemG.GetComponent<buttonMenu>().active();

                upgradeItems.Add(itemG.GetComponent<buttonMenu>());
                GameObject player;
                // With init, a new player is spawned into slot i's container; otherwise the
                // preview already there is re-dressed for the new entry.
                if (init)
                {
                    player = Instantiate(playerPrefab, playersContainersJerseys[i].transform);
                } else
                {
                    player = playersContainersJerseys[i].transform.GetChild(0).gameObject;
                }
                

                // A jersey whose country matches the previous entry's country is set up with
                // arguments 3, 0, 0 instead of 2, 0. The test looks at the previous catalogue
                // index even when that entry is off screen.
                if ((i + initialItem) > 0 && countries[i + initialItem] == countries[i + initialItem - 1])
                {
                    player.GetComponentInChildren<skinner>().initialSetupCustom(countries[i + initialItem], 3, 0, 0);
                }
                else
                {
                    player.GetComponentInChildren<skinner>().initialSetupCustom(countries[i + initialItem], 2, 0);
                }

                ChangeLayerRecursively(player.transform, "OtherSide");

                player.GetComponent<Rigidbody>().isKinematic = true;

                // Jersey previews take their animation from AccessoryAnimation by entry index,
                // falling back to a random one.
                if (i + initialItem < AccessoryAnimation.Length)
                {

                    player.GetComponent<forceAnimation>().animation = AccessoryAnimation[i + initialItem];
                    player.GetComponent<forceAnimation>().Animate();
                }
                else
                {
                    player.GetComponent<forceAnimation>().animation = AccessoryAnimation[Random.Range(0, AccessoryAnimation.Length)];
                    player.GetComponent<forceAnimation>().Animate();
                }
                jerseysMasks[i].gameObject.SetActive(true);
                
            }
        }
    }
    /// <summary>
    /// Treats the first space-separated word as a localization key and appends the remaining words
    /// unchanged. For example, "key_name 2" becomes the localized key_name text followed by " 2".
    /// </summary>
    string ParseLenguage(string v)
    {
        string s = string.Empty;

        string[] sep = v.Split(new char[] { ' ' });
        s = SmartLocalization.LanguageManager.Instance.GetTextValue(sep[0]);
        for (int i = 1; i < sep.Length; i++)
        {
            s = s + " " + sep[i];
        }
        return s;
    }


    /// <summary>
    /// Assigns the named layer to the object and all its descendants, depth first.
    /// </summary>
    private void ChangeLayerRecursively(Transform trans, string layer)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layer);
        if (trans.childCount > 0)
        {
            foreach (Transform child in trans)
            {
                ChangeLayerRecursively(child, layer);
            }
        }
    }

    /// <summary>
    /// Hides all principal previews, their masks and the category buttons; called when a list
    /// opens.
    /// </summary>
    private void HidePrincipal()
    {
        playerJerseysPpal.SetActive(false);
        playerJerseysPpalMask.SetActive(false);
        playerSnickersPpal.SetActive(false);
        playerSnickersPpalMask.SetActive(false);
        playerCheersPpal.SetActive(false);
        playerCheersPpalMask.SetActive(false);
        playerAccessoriesPpal.SetActive(false);
        playerAccessoriesPpalMask.SetActive(false);
        ballPpal.SetActive(false);
        PrincipalContainer.SetActive(false);
    }

    /// <summary>
    /// Reverses HidePrincipal and tears the list down. It hides the arrows, restarts the principal
    /// animations, destroys every spawned preview, and hides the slots and masks.
    /// </summary>
    private void ShowPrincipal()
    {
        toLeftArrow.gameObject.SetActive(false);
        toRightArrow.gameObject.SetActive(false);
        playerJerseysPpal.SetActive(true);
        playerJerseysPpal.GetComponent<forceAnimation>().Animate();
        playerJerseysPpalMask.SetActive(true);
        playerSnickersPpal.SetActive(true);
        playerSnickersPpalMask.SetActive(true);
        playerCheersPpal.SetActive(true);
        playerCheersPpal.GetComponent<forceAnimation>().Animate();
        playerCheersPpalMask.SetActive(true);
        playerAccessoriesPpal.SetActive(true);
        playerAccessoriesPpal.GetComponent<forceAnimation>().Animate();
        playerAccessoriesPpalMask.SetActive(true);
        ballPpal.SetActive(true);
        PrincipalContainer.SetActive(true);
        // Only child 0 of each container is destroyed, which is the single preview updateItems
        // places there.
        for (int i = 0; i < playersContainersJerseys.Length; i++)
        {
            if (playersContainersJerseys[i] != null && playersContainersJerseys[i].transform.childCount > 0)
            {
                Destroy(playersContainersJerseys[i].transform.GetChild(0).gameObject);
            }
        }
        for (int i = 0; i < playersContainersSnickers.Length; i++)
        {
            if (playersContainersSnickers[i] != null && playersContainersSnickers[i].transform.childCount > 0)
            {
                Destroy(playersContainersSnickers[i].transform.GetChild(0).gameObject);
            }
        }
        for (int i = 0; i < playersContainersCheers.Length; i++)
        {
            if (playersContainersCheers[i] != null && playersContainersCheers[i].transform.childCount > 0)
            {
                Destroy(playersContainersCheers[i].transform.GetChild(0).gameObject);
            }
        }
        for (int i = 0; i < playersContainersAccesories.Length; i++)
        {
            if (playersContainersAccesories[i] != null && playersContainersAccesories[i].transform.childCount > 0)
            {
                Destroy(playersContainersAccesories[i].transform.GetChild(0).gameObject);
            }
        }
        for (int i = 0; i < ballContainers.Length; i++)
        {
            if (ballContainers[i] != null && ballContainers[i].transform.childCount > 0)
            {
                Destroy(ballContainers[i].transform.GetChild(0).gameObject);
            }
        }
        for (int i = 0; i < itemsContainers.Length; i++)
        {
            itemsContainers[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < jerseysMasks.Length; i++)
        {
            jerseysMasks[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < snickersMasks.Length; i++)
        {
            snickersMasks[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < cheersMasks.Length; i++)
        {
            cheersMasks[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < accessoriesMasks.Length; i++)
        {
            accessoriesMasks[i].gameObject.SetActive(false);
        }
        // Runs last so the principal previews pick up items equipped or unequipped in the list.
        this.updatePPal();
    }


}
