/*
 * Plays menu sound effects and ambient menu music in response to named events from EventManager.
 * Awake copies the clip lists and settings from a prefab loaded from Resources, builds key-to-clip
 * and key-to-volume lookups, and creates a pool of AudioSources plus a separate music source.
 * OnEnable subscribes one handler per event name and OnDisable removes the same set. Each handler
 * passes a key, often with a random numeric suffix, to PlayFx, which reuses an idle pooled source
 * or adds a new one. A coroutine cycles through the ambient tracks while the onGame flag is false,
 * and the in-game events set that flag and stop it, with effects and music each gated by flags
 * read from matchData.Instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Awake adds the first AudioSource through Instance.gameObject, while every later source is added
/// to this.gameObject.
/// </summary>
public class UISoundManager : Singleton<UISoundManager>
{

    /// <summary>
    /// Template source: the first member of the pool and the component whose type CopyComponent
    /// repeats for every further source.
    /// </summary>
    AudioSource audioSource;
    /// <summary>
    /// Dedicated music source kept outside audioSources so effects never claim it; Awake replaces
    /// whatever is assigned here with a freshly added component.
    /// </summary>
    public AudioSource ambientSource;
    /// <summary>
    /// Tracks played in sequence by PlayAmbient; it must hold at least one clip, because with an
    /// empty array the first index lookup fails.
    /// </summary>
    public AudioClip[] ambientMusic;
    /// <summary>
    /// Per-track volume matched to ambientMusic by index, so it needs at least as many entries; the
    /// 0 to 1 slider applies to each element.
    /// </summary>
    [Range(0f, 1f)]
    public float[] ambientMusicVolume;
    /// <summary>
    /// Source entries for both lookups; each key must be unique, since Dictionary.Add throws on a
    /// repeated key and would end Awake early.
    /// </summary>
    public List<SoundName> fxSounds;
    /// <summary>
    /// Built in Awake from fxSounds; PlayFx reads the clip here and the volume from the next map
    /// under the same key, so both maps hold the same keys.
    /// </summary>
    public Dictionary<string, AudioClip> fxSoundsDictionary;
    public Dictionary<string, float> fxSoundsVolumeDictionary;
    /// <summary>
    /// Starting pool size including the template: 3 gives the template plus two copies, and any
    /// value below 2 leaves only the template.
    /// </summary>
    public int SimultaneousSoundsQuantity = 3;
    /// <summary>
    /// Effect sources; the pool starts at SimultaneousSoundsQuantity entries, grows by one whenever
    /// every source is busy, and nothing here removes entries.
    /// </summary>
    public List<AudioSource> audioSources;
    public bool initialized = false;
    /// <summary>
    /// True while a match runs; PlayAmbient checks it at the top of each pass and exits once it is
    /// set.
    /// </summary>
    bool onGame = false;

    /// <summary>
    /// Plays the clip registered under code on the first pooled source that is not playing, at the
    /// volume registered under the same key. When all sources are busy, a new AudioSource is added,
    /// played and appended to the pool, so overlapping effects are not cut off. Unknown keys only
    /// log, which matters because many callers build keys with random suffixes.
    /// </summary>
    public void PlayFx(string code)
    {
        // With effects switched off, return before any source is touched.
        if (!matchData.Instance.sfx)
        {
            return;
        }

        if (fxSoundsDictionary.ContainsKey(code))
        {
            bool soundPlayed = false;
            for (int i = 0; i < audioSources.Count; i++)
            {
                // The loop keeps running after a match, but this guard makes only the first idle
                // source play.
                if (!soundPlayed)
                {
                    if (!audioSources[i].isPlaying)
                    {
                        soundPlayed = true;
                        audioSources[i].volume = fxSoundsVolumeDictionary[code];
                        audioSources[i].clip = fxSoundsDictionary[code];
                        audioSources[i].Play();
                    }
                }
            }
            // Every source was busy. With a pool of 3, a fourth overlapping effect lands here and
            // the pool becomes 4.
            if(!soundPlayed)
            {
                // The new component has default AudioSource settings, since CopyComponent carries
                // no property values over.
                AudioSource copiedAudioSource = (AudioSource)CopyComponent(audioSource, this.gameObject);
                copiedAudioSource.volume = fxSoundsVolumeDictionary[code];
                copiedAudioSource.clip = fxSoundsDictionary[code];
                copiedAudioSource.Play();
                audioSources.Add(copiedAudioSource);
            }
        }

        else
        {
            Debug.Log("FX NOT FOUND " + code);
        }
    }

    public void Initialize()
    {
        initialized = true;
    }

    /// <summary>
    /// Same selection and growth as PlayFx, but for a clip passed in directly and always at full
    /// volume, for clips that are not in the effect lookup.
    /// </summary>
    public void PlaySoundClip(AudioClip clip)
    {
        if (!matchData.Instance.sfx)
        {
            return;
        }

        // A null clip is logged and skipped.
        if (clip != null)
        {
            bool soundPlayed = false;
            for (int i = 0; i < audioSources.Count; i++)
            {
                if (!soundPlayed)
                {
                    if (!audioSources[i].isPlaying)
                    {
                        soundPlayed = true;
                        audioSources[i].volume = 1f;
                        audioSources[i].clip = clip;
                        audioSources[i].Play();
                    }
                }
            }
            if (!soundPlayed)
            {
                AudioSource copiedAudioSource = (AudioSource)CopyComponent(audioSource, this.gameObject);
                copiedAudioSource.volume = 1f;
                copiedAudioSource.clip = clip;
                copiedAudioSource.Play();
                audioSources.Add(copiedAudioSource);
            }
        }

        else
        {
            Debug.Log("FX NOT FOUND ");
        }
    }

    /// <summary>
    /// Adds a new component of the same runtime type as original to destination and returns it;
    /// only the type is reproduced, not the original's property values.
    /// </summary>
    Component CopyComponent(Component original, GameObject destination)
    {
        System.Type type = original.GetType();
        Component copy = destination.AddComponent(type);
        return copy;
    }

    /// <summary>
    /// Settings come from the component on a prefab under Resources rather than from this instance,
    /// so values on this object for those fields are overwritten. Order matters: the template
    /// source must exist before the pool and the music source are made from it, and both
    /// dictionaries must be filled before any handler calls PlayFx.
    /// </summary>
    void Awake ()
    {
        // Resources.Load returns null when nothing is found at that path, and the next line would
        // then fail.
        GameObject gameObject = Resources.Load("Sound/UISoundsManager") as GameObject;
        UISoundManager aux = gameObject.GetComponent<UISoundManager>();
        ambientMusic = aux.ambientMusic;
        ambientMusicVolume = aux.ambientMusicVolume;
        fxSounds = aux.fxSounds;
        SimultaneousSoundsQuantity = aux.SimultaneousSoundsQuantity;
        audioSource = Instance.gameObject.AddComponent<AudioSource>();
        fxSoundsDictionary = new Dictionary<string, AudioClip>();
        for (int i = 0; i < fxSounds.Count; i++)
        {
            fxSoundsDictionary.Add(fxSounds[i].key, fxSounds[i].audioClip);
        }
        fxSoundsVolumeDictionary = new Dictionary<string, float>();
        for (int i = 0; i < fxSounds.Count; i++)
        {
            fxSoundsVolumeDictionary.Add(fxSounds[i].key, fxSounds[i].volume);
        }
        audioSources = new List<AudioSource>();
        audioSources.Add(audioSource);
        // Runs SimultaneousSoundsQuantity - 1 times because the template already counts as one
        // pool entry.
        for (int i = 0; i < SimultaneousSoundsQuantity - 1; i++)
        {
            AudioSource copiedAudioSource = (AudioSource)CopyComponent(audioSource, this.gameObject);
            audioSources.Add(copiedAudioSource);
        }
        // Created last and kept out of audioSources, so effect playback never reuses the music
        // source.
        ambientSource = (AudioSource)CopyComponent(audioSource, this.gameObject);
    }

    /// <summary>
    /// Each StartListening here has a matching StopListening in OnDisable with the same name and
    /// handler; change both places together, or a disabled object keeps receiving events.
    /// </summary>
    public void OnEnable()
    {
        EventManager.StartListening("UISelect", OnSelect);
        EventManager.StartListening("UICancel", OnCancel);
        EventManager.StartListening("UINext", OnNext);
        EventManager.StartListening("UIPrevious", OnPrevious);
        EventManager.StartListening("UIStart", OnPressStart);
        EventManager.StartListening("UIPrevTab", OnPrevTab);
        EventManager.StartListening("UINextTab", OnNextTab);
        EventManager.StartListening("UIPrevTeam", OnPrevTeam);
        EventManager.StartListening("UINextTeam", OnNextTeam);
        EventManager.StartListening("UINextContinent", OnNextContinent);
        EventManager.StartListening("UIPrevContinent", OnPrevContinent);
        EventManager.StartListening("UISelectContinent", OnSelectContinent);
        EventManager.StartListening("UIContinentBack", OnContinentBack);
        EventManager.StartListening("UINextCountry", OnNextCountry);
        EventManager.StartListening("UIPrevCountry", OnPrevCountry);
        EventManager.StartListening("UICountryBack", OnCountryBack);
        EventManager.StartListening("UICountrySelect", OnCountrySelect);
        EventManager.StartListening("TabQuickMatch", OnTabQuickMatch);
        EventManager.StartListening("TabIntCup", OnTabIntCup);
        EventManager.StartListening("TabWRanking", OnTabWRanking);
        EventManager.StartListening("TabWLeague", OnTabWLeague);
        EventManager.StartListening("TabChallenge", OnTabChallenge);
        EventManager.StartListening("TabPractice", OnTabPractice);
        EventManager.StartListening("TabLocker", OnTabLocker);
        EventManager.StartListening("welcome", OnWelcome);
        EventManager.StartListening("startGame", OnStartGame);
        EventManager.StartListening("OnMenu", OnMenu);
        EventManager.StartListening("backToGame", OnBackToGame);
        EventManager.StartListening("onPauseMenu", OnPauseMenu);
        EventManager.StartListening("sideSelect", OnSideSelect);
        EventManager.StartListening("formations", OnFormations);
        EventManager.StartListening("groupStage", OnGroupStage);
        EventManager.StartListening("intCupBegins", OnIntCupBegins);
        EventManager.StartListening("letsgo", OnLetsGo);
        EventManager.StartListening("tie", OnTie);
        EventManager.StartListening("credits", OnCredits);
        EventManager.StartListening("options", OnOptions);
        EventManager.StartListening("lockerBalls", OnLockerBalls);
        EventManager.StartListening("lockerJerseys", OnLockerJerseys);
        EventManager.StartListening("lockerSnickers", OnLockerSnickers);
        EventManager.StartListening("lockerAccessories", OnLockerAccessories);
        EventManager.StartListening("lockerCheers", OnLockerCheers);
        EventManager.StartListening("lockerComprado", OnLockerComprado);
        EventManager.StartListening("lockerEquipado", OnLockerEquipado);
        EventManager.StartListening("lockerNoSePuedeComprar", OnLockerNoSePuedeComprar);
        EventManager.StartListening("confirmPopupAppear", OnConfirmPopupAppear);
        EventManager.StartListening("confirmPopupChange", OnConfirmPopupChange);
        EventManager.StartListening("confirmPopupCancel", OnConfirmPopupCancel);
        EventManager.StartListening("confirmPopupAccept", OnConfirmPopupAccept);
        EventManager.StartListening("UISelectPlayerControlRight", OnPlayerRight);
        EventManager.StartListening("UISelectPlayerControlLeft", OnPlayerLeft);
        EventManager.StartListening("transitionIn", OnTransitionIn);
        EventManager.StartListening("transitionOut", OnTransitionOut);
        EventManager.StartListening("toFormations", OnToFormations);
        EventManager.StartListening("playOffDraw", OnPlayOff);
        EventManager.StartListening("tutorialTalk", OnTutorialTalk);
        EventManager.StartListening("tutorialFinishTalk", OnTutorialFinishTalk);
        EventManager.StartListening("tutorialFinish", OnTutorialFinish);
       
    }

    /// <summary>
    /// Removes the same name-handler pairs that OnEnable registered.
    /// </summary>
    public void OnDisable()
    {
        EventManager.StopListening("UISelect", OnSelect);
        EventManager.StopListening("UICancel", OnCancel);
        EventManager.StopListening("UINext", OnNext);
        EventManager.StopListening("UIPrevious", OnPrevious);
        EventManager.StopListening("UIStart", OnPressStart);
        EventManager.StopListening("UIPrevTab", OnPrevTab);
        EventManager.StopListening("UINextTab", OnNextTab);
        EventManager.StopListening("UIPrevTeam", OnPrevTeam);
        EventManager.StopListening("UINextTeam", OnNextTeam);
        EventManager.StopListening("UINextContinent", OnNextContinent);
        EventManager.StopListening("UIPrevContinent", OnPrevContinent);
        EventManager.StopListening("UISelectContinent", OnSelectContinent);
        EventManager.StopListening("UIContinentBack", OnContinentBack);
        EventManager.StopListening("UINextCountry", OnNextCountry);
        EventManager.StopListening("UIPrevCountry", OnPrevCountry);
        EventManager.StopListening("UICountryBack", OnCountryBack);
        EventManager.StopListening("UICountrySelect", OnCountrySelect);
        EventManager.StopListening("TabQuickMatch", OnTabQuickMatch);
        EventManager.StopListening("TabIntCup", OnTabIntCup);
        EventManager.StopListening("TabWRanking", OnTabWRanking);
        EventManager.StopListening("TabWLeague", OnTabWLeague);
        EventManager.StopListening("TabChallenge", OnTabChallenge);
        EventManager.StopListening("TabPractice", OnTabPractice);
        EventManager.StopListening("TabLocker", OnTabLocker);
        EventManager.StopListening("welcome", OnWelcome);
        EventManager.StopListening("startGame", OnStartGame);
        EventManager.StopListening("OnMenu", OnMenu);
        EventManager.StopListening("backToGame", OnBackToGame);
        EventManager.StopListening("onPauseMenu", OnPauseMenu);
        EventManager.StopListening("sideSelect", OnSideSelect);
        EventManager.StopListening("formations", OnFormations);
        EventManager.StopListening("groupStage", OnGroupStage);
        EventManager.StopListening("intCupBegins", OnIntCupBegins);
        EventManager.StopListening("letsgo", OnLetsGo);
        EventManager.StopListening("tie", OnTie);
        EventManager.StopListening("credits", OnCredits);
        EventManager.StopListening("options", OnOptions);
        EventManager.StopListening("lockerBalls", OnLockerBalls);
        EventManager.StopListening("lockerJerseys", OnLockerJerseys);
        EventManager.StopListening("lockerSnickers", OnLockerSnickers);
        EventManager.StopListening("lockerAccessories", OnLockerAccessories);
        EventManager.StopListening("lockerCheers", OnLockerCheers);
        EventManager.StopListening("lockerComprado", OnLockerComprado);
        EventManager.StopListening("lockerEquipado", OnLockerEquipado);
        EventManager.StopListening("lockerNoSePuedeComprar", OnLockerNoSePuedeComprar);
        EventManager.StopListening("confirmPopupAppear", OnConfirmPopupAppear);
        EventManager.StopListening("confirmPopupChange", OnConfirmPopupChange);
        EventManager.StopListening("confirmPopupCancel", OnConfirmPopupCancel);
        EventManager.StopListening("confirmPopupAccept", OnConfirmPopupAccept);
        EventManager.StopListening("UISelectPlayerControlRight", OnPlayerRight);
        EventManager.StopListening("UISelectPlayerControlLeft", OnPlayerLeft);
        EventManager.StopListening("transitionIn", OnTransitionIn);
        EventManager.StopListening("transitionOut", OnTransitionOut);
        EventManager.StopListening("toFormations", OnToFormations);
        EventManager.StopListening("playOffDraw", OnPlayOff);
        EventManager.StopListening("tutorialTalk", OnTutorialTalk);
        EventManager.StopListening("tutorialFinishTalk", OnTutorialFinishTalk);
        EventManager.StopListening("tutorialFinish", OnTutorialFinish);
    }

    void OnStartGame(EventData arg0)
    {
        PlayFx("startGame");
    }

    void OnTutorialFinishTalk(EventData arg0)
    {
        PlayFx("tutorialFinishTalk");
    }

    void OnTutorialFinish(EventData arg0)
    {
        PlayFx("tutorialFinish");
    }
  
    void OnTutorialTalk(EventData arg0)
    {
        PlayFx("tutorialTalk");
    }

    void OnToFormations(EventData arg0)
    {
        PlayFx("toFormations");
    }

    void OnTransitionIn(EventData arg0)
    {
        PlayFx("transitionIn");
    }

    void OnTransitionOut(EventData arg0)
    {
        PlayFx("transitionOut");
    }

    /// <summary>
    /// The event name and the sound key differ here: UISelectPlayerControlLeft plays the key
    /// PlayerControlLeft.
    /// </summary>
    void OnPlayerLeft(EventData arg0)
    {
        PlayFx("PlayerControlLeft");
    }

    void OnPlayerRight(EventData arg0)
    {
        PlayFx("PlayerControlRight");
    }

    void OnConfirmPopupAccept(EventData arg0)
    {
        PlayFx("confirmPopupAccept");
    }

    void OnConfirmPopupCancel(EventData arg0)
    {
        PlayFx("confirmPopupCancel");
    }

    void OnConfirmPopupChange(EventData arg0)
    {
        PlayFx("confirmPopupChange");
    }

    void OnConfirmPopupAppear(EventData arg0)
    {
        PlayFx("confirmPopupAppear");
    }

    void OnLockerNoSePuedeComprar(EventData arg0)
    {
        // Random.Range with int bounds excludes the upper bound, so the key ends in 1 or 2, for
        // example lockerNoSePuedeComprar2; both variants must exist in fxSounds, or PlayFx only
        // logs.
        PlayFx("lockerNoSePuedeComprar" + UnityEngine.Random.Range(1, 3));
    }

    void OnLockerEquipado(EventData arg0)
    {
        PlayFx("lockerEquipado" + UnityEngine.Random.Range(1, 3));
    }

    void OnLockerComprado(EventData arg0)
    {
        PlayFx("lockerComprado");
    }

    void OnLockerBalls (EventData arg0)
    {
        PlayFx("lockerBalls" + UnityEngine.Random.Range(1, 3));
    }
    void OnLockerJerseys(EventData arg0)
    {
        PlayFx("lockerJerseys" + UnityEngine.Random.Range(1, 3));
    }
    void OnLockerSnickers(EventData arg0)
    {
        PlayFx("lockerSnickers" + UnityEngine.Random.Range(1, 3));
    }
    void OnLockerCheers(EventData arg0)
    {
        PlayFx("lockerCheers");
    }
    void OnLockerAccessories(EventData arg0)
    {
        PlayFx("lockerAccessories");
    }

    /// <summary>
    /// TabLocker uses the bare prefix locker, giving locker1 or locker2.
    /// </summary>
    void OnTabLocker(EventData arg0)
    {
        PlayFx("locker" + UnityEngine.Random.Range(1, 3));
    }

    void OnOptions(EventData arg0)
    {
        PlayFx("options" + UnityEngine.Random.Range(1, 3));
    }

    void OnTie(EventData arg0)
    {
        PlayFx("tie" + UnityEngine.Random.Range(1, 3));
    }

    void OnLetsGo(EventData arg0)
    {
        PlayFx("letsgo" + UnityEngine.Random.Range(1, 3));
    }
    void OnIntCupBegins(EventData arg0)
    {
        // Upper bound 4 gives three variants, intcupBegins1 to intcupBegins3; the key has a
        // lowercase c, unlike the event name intCupBegins.
        PlayFx("intcupBegins" + UnityEngine.Random.Range(1, 4));
    }
    void OnGroupStage(EventData arg0)
    {
        PlayFx("groupStage" + UnityEngine.Random.Range(1, 3));
    }

    /// <summary>
    /// Handles the playOffDraw event with keys playOff1 or playOff2.
    /// </summary>
    void OnPlayOff(EventData arg0)
    {
        PlayFx("playOff" + UnityEngine.Random.Range(1, 3));
    }

    void OnCredits(EventData arg0)
    {
        PlayFx("credits" + UnityEngine.Random.Range(1, 3));
    }

    void OnFormations(EventData arg0)
    {
        PlayFx("formations" + UnityEngine.Random.Range(1, 3));
    }

    void OnSideSelect(EventData arg0)
    {
        // The key prefix selectSide differs from the event name sideSelect.
        PlayFx("selectSide" + UnityEngine.Random.Range(1, 3));
    }

    void OnTabPractice(EventData arg0)
    {
        
    }

    void OnTabChallenge(EventData arg0)
    {
        
    }

    void OnTabWLeague(EventData arg0)
    {
        // Upper bound 6 gives five variants, worldLeague1 through worldLeague5.
        PlayFx("worldLeague" + UnityEngine.Random.Range(1, 6).ToString());
    }

    void OnTabWRanking(EventData arg0)
    {
        PlayFx("worldRanking" + UnityEngine.Random.Range(1, 6).ToString());
    }

    void OnTabIntCup(EventData arg0)
    {
        // Three variants, internationalCup1 to internationalCup3.
        PlayFx("internationalCup" + UnityEngine.Random.Range(1, 4).ToString());
    }

    void OnTabQuickMatch(EventData arg0)
    {
        PlayFx("QuickMatch" + UnityEngine.Random.Range(1, 4).ToString());
    }

    /// <summary>
    /// Marks the game as not running and starts the ambient loop if music is enabled, then plays
    /// the pause effect whatever the music setting is.
    /// </summary>
    void OnPauseMenu(EventData arg0)
    {
        onGame = false;
        if (matchData.Instance.music)
        {
            StartCoroutine(PlayAmbient());
        }
        PlayFx("menuPausa");
    }

    /// <summary>
    /// Starts ambient music only when the music source is idle and music is on, so repeated menu
    /// events do not stack a second loop while a track plays.
    /// </summary>
    public void OnMenu(EventData eventData)
    {
        Debug.Log("triger: on menu");
        onGame = false;
        if (!ambientSource.isPlaying)
        {
            if (matchData.Instance.music)
            {
                StartCoroutine(PlayAmbient());
            }
        }
    }

    /// <summary>
    /// Plays the ambient tracks one after another, starting at a random index and wrapping around.
    /// Each pass starts the current track if the source is idle, waits its length in real time so a
    /// zero Time.timeScale does not stall the playlist, stops the source and moves to the next
    /// index. With three tracks and a start of 2, the order is 2, 0, 1, 2 and so on.
    /// </summary>
    IEnumerator PlayAmbient()
    {
        int lastAmbientSource = Random.Range(0, ambientMusic.Length);

        while (!onGame)
        {
            // A track already playing when the loop begins is not replaced, and the wait below
            // uses that track's length.
            if (!ambientSource.isPlaying)
            {
                ambientSource.clip = ambientMusic[lastAmbientSource];
                ambientSource.volume = ambientMusicVolume[lastAmbientSource];
                ambientSource.Play();
            }

            // onGame is only read again after this wait, so setting it alone lets the current
            // track finish; OnBackToGame and OnWelcome also stop coroutines to cut it short.
            yield return new WaitForSecondsRealtime(ambientSource.clip.length);
               
            // Unity's boolean check on the component skips Stop if the source was destroyed during
            // the wait.
            if(ambientSource)
            ambientSource.Stop();

            lastAmbientSource++;
            // Wraps to 0 after the last track, e.g. index 3 with three tracks becomes 0.
            if (lastAmbientSource > ambientMusic.Length - 1)
            {
                lastAmbientSource = 0;
            }  
        }
    }

    /// <summary>
    /// StopAllCoroutines ends every coroutine on this component, including any PlayAmbient loop,
    /// before the music source is silenced.
    /// </summary>
    public void StopAmbient()
    {
        StopAllCoroutines();
        ambientSource.Stop();
    }

    /// <summary>
    /// Starts the playlist only when the music source is idle; unlike OnMenu it neither checks the
    /// music setting nor clears onGame, so while onGame is true the loop exits at once.
    /// </summary>
    public void StartAmbient()
    {
        if (!ambientSource.isPlaying)
        {
            StartCoroutine(PlayAmbient());
        }
    }

    /// <summary>
    /// Switches to the in-game state: onGame blocks further PlayAmbient passes, the running loop is
    /// stopped at once, and the current track is silenced.
    /// </summary>
    public void OnBackToGame(EventData eventData)
    {
        onGame = true;
        StopAllCoroutines();
        ambientSource.Stop();
    }

    public void OnSelect(EventData eventData)
    {
        PlayFx("select");
    }

    public void OnCancel(EventData eventData)
    {
        PlayFx("cancel");
    }

    public void OnNext(EventData eventData)
    {
        PlayFx("next");
    }

    public void OnPrevious(EventData eventData)
    {
        PlayFx("previous");
    }

    public void OnPressStart(EventData eventData)
    {
        PlayFx("start");
    }

    public void OnPrevTab(EventData eventData)
    {
        PlayFx("prevTab");
    }

    public void OnNextTab(EventData eventData)
    {
        PlayFx("nextTab");
    }

    public void OnPrevTeam(EventData eventData)
    {
        PlayFx("prevTeam");
    }

    public void OnNextTeam(EventData eventData)
    {
        PlayFx("nextTeam");
    }

    public void OnNextContinent(EventData eventData)
    {
        PlayFx("nextContinent");
    }

    public void OnPrevContinent(EventData eventData)
    {
        PlayFx("prevContinent");
    }

    public void OnSelectContinent(EventData eventData)
    {
        // intData picks the continent: 0 africa, 1 america, 2 asia, 3 europe, 4 oceania, each with
        // suffix 1 or 2; any other value plays nothing.
        if(eventData.intData == 0)
        {
            PlayFx("africa"+UnityEngine.Random.Range(1,3));
        }
        else if (eventData.intData == 1)
        {
            PlayFx("america" + UnityEngine.Random.Range(1, 3));
        }
        else if (eventData.intData == 2)
        {
            PlayFx("asia" + UnityEngine.Random.Range(1, 3));
        }
        else if (eventData.intData == 3)
        {
            PlayFx("europe" + UnityEngine.Random.Range(1, 3));
        }
        else if (eventData.intData == 4)
        {
            PlayFx("oceania" + UnityEngine.Random.Range(1, 3));
        }
    }

    public void OnContinentBack(EventData eventData)
    {
        PlayFx("continentBack");
    }

    public void OnNextCountry(EventData eventData)
    {
        PlayFx("nextCountry");
    }

    /// <summary>
    /// Plays the generic selection effect, then one random country clip through PlaySoundClip, so
    /// both can overlap on separate pooled sources. intData 0 draws from the home team's country
    /// and 1 from the away team's; other values play only the effect.
    /// </summary>
    public void OnCountrySelect(EventData eventData)
    {
        PlayFx("countrySelect");

        if (eventData.intData == 0)
        {
            // The audios array must not be empty, because Random.Range(0, 0) returns 0 and
            // indexing an empty array fails.
            int index = Random.Range(0, matchData.Instance.homeTeam.country.audios.Length);
            PlaySoundClip(matchData.Instance.homeTeam.country.audios[index]);
        }
        else if (eventData.intData == 1)
        {
            int index = Random.Range(0, matchData.Instance.awayTeam.country.audios.Length);
            PlaySoundClip(matchData.Instance.awayTeam.country.audios[index]);
        }
    }

    public void OnPrevCountry(EventData eventData)
    {
        PlayFx("prevCountry");
    }

    public void OnCountryBack(EventData eventData)
    {
        PlayFx("countryBack");
    }

    /// <summary>
    /// Handled like returning to a match: ambient playback stops and onGame is set, so music
    /// resumes only when OnMenu or OnPauseMenu clears the flag and starts the loop again.
    /// </summary>
    public void OnWelcome(EventData eventData)
    {
        onGame = true;
        StopAllCoroutines();
        ambientSource.Stop();
    }
}
