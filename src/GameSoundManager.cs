/*
 * Plays all match audio as a singleton MonoBehaviour: keyed sound effects, commentator voice
 * lines, the crowd ambience and background music. Awake builds two dictionaries from fxSounds that
 * map each key to its clip and its volume. Start fills a pool of extra AudioSources and launches
 * the ambience and music coroutines. OnEnable subscribes dozens of EventManager events whose
 * handlers turn game events into PlayFx or PlayVoiceFx calls. Short effects take an idle pooled
 * source, while voice lines share one source, so a new line cuts off the last one; lastVoice,
 * goalCounter, sayingPowerUp and endedMatch decide whether a line may play.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using System.Linq;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using UnityEngine.Events;


/// <summary>
/// The required AudioSource is the type template for every pooled source, and playRunning plays
/// footsteps on it directly.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class GameSoundManager : MonoBehaviour {

    /// <summary>
    /// Number of pooled sources created in Start; getAudioSource can grow the pool past this when
    /// none is idle.
    /// </summary>
    public int SimultaneousSoundsQuantity = 3;
    /// <summary>
    /// Assigned unconditionally in Awake, so the last instance to wake replaces any earlier one.
    /// </summary>
    private static GameSoundManager instance;

    private AudioSource audioSource;
    /// <summary>
    /// Pool shared by PlayFx, PlayClip, playOnomatopeya and PlayFxWithFade; it only ever grows.
    /// </summary>
    private List<AudioSource> audioSources;

	/// <summary>
	/// Read in parallel with musicVolume through one random index, so musicVolume needs at least as
	/// many entries as music.
	/// </summary>
	public AudioClip[] music;
    [Range(0f, 1f)]
	public float[] musicVolume;

	/// <summary>
	/// Same pairing rule as music: music_tutorialVolume must cover every index of music_tutorial.
	/// </summary>
	public AudioClip[] music_tutorial;
    [Range(0f, 1f)]
	public float[] music_tutorialVolume;

	/// <summary>
	/// Crowd bed whose clip playAmbiente swaps; PlayOverLappingAmbient also layers one-shots on it.
	/// </summary>
	public AudioSource ambientSound;
	public AudioSource musicaSource;

	/// <summary>
	/// Replaced in Start by SetVoiceAudioSource, so any inspector value is overwritten.
	/// </summary>
	public AudioSource voiceAudioSource;

	/// <summary>
	/// Last source that played a footstep, kept so stopRunning can stop it.
	/// </summary>
	private AudioSource runningSource;

	/// <summary>
	/// Vector3.zero means no sample yet; Update then seeds it from the dribbler and delays the
	/// first check by 0.5 s.
	/// </summary>
	private Vector3 lastPlayerPosition;
	/// <summary>
	/// Countdown to the next footstep check; Update resets it to 0.1 s after each check.
	/// </summary>
	private float runningCounter = 0;
	private int runningSpeed = 0;

	/// <summary>
	/// Each entry gives a key, clip and volume; keys must be unique because Awake adds them with
	/// Dictionary.Add, which throws on a duplicate.
	/// </summary>
	public List<SoundName> fxSounds;
	public AudioClip[] onomatopeyas;

	/// <summary>
	/// Set by Update when the dribbler is within 30 units along x of its goal point; gates the
	/// attacking crowd cheer.
	/// </summary>
	bool AreCloseToGoal = false;
	/// <summary>
	/// Raised by OnGoal and consumed once by playAmbienteDefault at its next ambience switch.
	/// </summary>
	bool AreGoaled = false;
	/// <summary>
	/// Seconds since the last goal: counts up from 0 in Update and parks at -1 after 3 s. It starts
	/// at 0, so the first 3 s after load count as a goal window too.
	/// </summary>
	float goalCounter = 0;

	Dictionary<string, AudioClip> fxSoundsDictionary;
	Dictionary<string, float> fxSoundsVolumeDictionary;

    /// <summary>
    /// Length of the current ambient clip; playAmbienteDefault waits this long before choosing the
    /// next one.
    /// </summary>
    private float ambientDelayTime = 0;
    /// <summary>
    /// True while the attacking cheer runs; endAttackingSound clears it after the clip's length.
    /// </summary>
    private bool playAtacando = false;
    /// <summary>
    /// Team index from the last goal event, read by playAmbienteDefault to choose the crowd
    /// reaction.
    /// </summary>
    private int goalTeam;
    /// <summary>
    /// Key of the last voice line played, or swallowed by the post-saved rule; PlayVoiceFx and
    /// PlayVoiceClip test it.
    /// </summary>
    private string lastVoice;
    /// <summary>
    /// Held by delayPowerUpVoice for a whole announcement, which also makes later announcements
    /// wait their turn.
    /// </summary>
    private bool sayingPowerUp = false;
	/// <summary>
	/// While true, PlayVoiceFx drops lines unless the caller passes ignoreEndMatch.
	/// </summary>
	public bool EndedMatch { set { endedMatch = value; } get { return endedMatch; } }
	private bool endedMatch = false;
	/// <summary>
	/// Seconds since the last footstep started, grown every frame; playRunning starts a new one
	/// only past 0.5 s.
	/// </summary>
	private float runningStackCounter = 0;

    public static GameSoundManager Instance { get { return instance; } }

    /// <summary>
    /// Only writes the code to the console; it plays nothing.
    /// </summary>
    public void Announcer(string code)
    {
        Debug.Log("Announcer: " + code);
    }

    /// <summary>
    /// Returns the first pooled source that isn't playing; the loop runs on after a hit, but
    /// sourceFound keeps the first match. When every source is busy a new AudioSource is added to
    /// this GameObject and to the pool. Example: with three sources and index 1 idle, index 1 is
    /// returned; with all three busy, a fourth is created and returned.
    /// </summary>
    public AudioSource getAudioSource()
    {
        AudioSource source = null;

        bool sourceFound = false;
        for (int i = 0; i < audioSources.Count; ++i)
        {
            if (!sourceFound && !audioSources[i].isPlaying)
            {
                sourceFound = true;
                source = audioSources[i];
            }
        }

        if (!sourceFound)
        {
            // CopyComponent copies only the type, so the new source starts with AudioSource
            // defaults.
            AudioSource tmpSource = (AudioSource)CopyComponent(audioSource, gameObject);
            audioSources.Add(tmpSource);
            source = tmpSource;
        }

        return source;
    }

    /// <summary>
    /// Plays a keyed clip on a pooled source in three phases tracked by one counter in scaled time:
    /// fade in over fadeSeconds, hold, then fade out over the clip's last fadeSeconds, and stop.
    /// Example: a 10 s clip with fadeSeconds 2 fades in from 0 to 2 s, holds until 8 s and fades
    /// out from 8 to 10 s. Does nothing when sfx is off or the key is unknown.
    /// </summary>
    IEnumerator PlayFxWithFade(string code, float fadeSeconds){
		if(matchData.Instance.sfx)
		if (fxSoundsDictionary.ContainsKey(code)) {
			AudioSource source = getAudioSource ();
			source.clip = fxSoundsDictionary [code];
			source.volume = 0f;
			source.Play ();

			float counter = 0;
			while (counter < fadeSeconds) {
				// Each frame moves the volume part of the way from its current value toward the
				// configured one, by a fraction that grows with counter, so the rise starts gently
				// and speeds up.
				source.volume = Mathf.Lerp (source.volume, fxSoundsVolumeDictionary [code], Mathf.InverseLerp (0f, fadeSeconds, counter));
				counter += Time.deltaTime;
				yield return new WaitForEndOfFrame ();
			}
			// Hold phase at whatever volume the fade left; for clips shorter than twice
			// fadeSeconds this loop is skipped.
			while (counter < source.clip.length - fadeSeconds) {
				counter += Time.deltaTime;
				yield return new WaitForEndOfFrame ();
			}
			while (counter < source.clip.length) {
				source.volume = Mathf.Lerp (source.volume, 0f, Mathf.InverseLerp (source.clip.length - fadeSeconds, source.clip.length, counter));
				counter += Time.deltaTime;
				yield return new WaitForEndOfFrame ();
			}
			// Stopping makes the pooled source idle for getAudioSource straight away.
			source.Stop ();
		}
	}

    /// <summary>
    /// Plays a keyed commentator line on the single voice source, cutting off any line still
    /// playing; volume -1 means use the configured volume. The guards run in order: sfx off, match
    /// ended without ignoreEndMatch, the post-saved rule, then the goal and power-up rule.
    /// </summary>
    public void PlayVoiceFx(string code, float volume = -1.00f, bool ignoreEndMatch = false)
    {
		if (!matchData.Instance.sfx)
			return;
		
		if (endedMatch)
		if (!ignoreEndMatch)
			return;
		
		// After a post-saved line the next line without voiceGoal is dropped but still stored as
		// lastVoice, which lifts the block unless that dropped key also contains postSavedThem;
		// goal calls always get through.
		if (lastVoice != null)
		if (lastVoice.Contains ("postSavedThem"))
		if (!code.Contains ("voiceGoal")) {
				lastVoice = code;
				return;
			}

		
		// Drops the line when the last line was a goal call, the 3 s goal window is open and a
		// power-up announcement holds sayingPowerUp.
		if(lastVoice!=null)
		if (lastVoice.Contains ("voiceGoal"))
		if(goalCounter!=-1)
		if (sayingPowerUp)
			return;
				
		

		// Unknown keys are skipped silently here, unlike PlayFx which logs them.
		if (fxSoundsDictionary.ContainsKey(code))
        {
            voiceAudioSource.clip = fxSoundsDictionary[code];
            if(volume == -1)
				voiceAudioSource.volume = fxSoundsVolumeDictionary[code];
			else
				voiceAudioSource.volume = volume;
            voiceAudioSource.Play();
            // lastVoice is only updated when a line actually starts.
            lastVoice = code;
        }
    }

    /// <summary>
    /// Plays a keyed effect on an idle pooled source, so several effects can overlap; volume -1
    /// picks the configured volume, and a missing key is logged rather than thrown.
    /// </summary>
    public void PlayFx(string code, float volume = -1.00f)
    {
		if (!matchData.Instance.sfx)
			return;
        if (fxSoundsDictionary.ContainsKey(code))
        {

			AudioSource tmpSource = getAudioSource ();
			tmpSource.clip = fxSoundsDictionary [code];
			
			if(volume == -1)
				tmpSource.volume = fxSoundsVolumeDictionary[code];
			else
				tmpSource.volume = volume;		
			
            tmpSource.Play();
        }
        else
        {
			Debug.Log("FX NOT FOUND " + code);
        }
    }

	/// <summary>
	/// Plays any clip at full volume on a pooled source, bypassing the key lookup.
	/// </summary>
	public void PlayClip(AudioClip clip){
		if (!matchData.Instance.sfx)
			return;

		AudioSource tmpSource =  getAudioSource ();
		tmpSource.clip = clip;
		tmpSource.volume = 1.00f;
		tmpSource.Play ();
	}

	/// <summary>
	/// Plays a raw clip on the voice source at whatever volume the last line left. It skips the
	/// end-of-match check, leaves lastVoice untouched and applies only the goal and power-up guard.
	/// </summary>
	public void PlayVoiceClip(AudioClip clip){
		if (!matchData.Instance.sfx)
			return;
		if (lastVoice!=null)
			if (lastVoice.Contains ("voiceGoal"))
				if (sayingPowerUp)
					if (goalCounter!=-1)
						return;
		voiceAudioSource.clip = clip;
		voiceAudioSource.Play ();
	}

	/// <summary>
	/// Swaps the ambient source to a keyed clip and stores its length in ambientDelayTime, which is
	/// how playAmbienteDefault knows when to switch again.
	/// </summary>
	public void playAmbiente (string code)
	{
		if (!matchData.Instance.sfx)
			return;
		if (fxSoundsDictionary.ContainsKey(code))
		{
			ambientSound.Stop();
			ambientSound.clip = fxSoundsDictionary [code];
			ambientSound.volume = fxSoundsVolumeDictionary [code];
			ambientDelayTime = ambientSound.clip.length;
			ambientSound.Play();
		} else
		{
			Debug.Log("FX NOT FOUND " + code);
		}
	}

	/// <summary>
	/// Lowers the ambient volume by 0.05 every 0.1 s until it reaches 0.01 or below, switches the
	/// clip, then raises it in the same steps and snaps to the configured volume. Example: from 0.5
	/// the fade-out takes 10 steps, about 1 s.
	/// </summary>
	IEnumerator playAmbienteWithFade(string sound){
		if (!matchData.Instance.sfx)
			yield break;
		// Reads the current clip's length, so ambientSound must already have a clip; playAmbiente
		// then overwrites the value with the new clip's length.
		ambientDelayTime = ambientSound.clip.length;
		while(ambientSound.volume>0.01f){
			ambientSound.volume -= 0.05f;
			yield return new WaitForSeconds(0.05f*2);
		}

		playAmbiente (sound);
		// playAmbiente set the configured volume; it is zeroed here so the new clip can fade in.
		ambientSound.volume = 0.0f;
		while(ambientSound.volume<fxSoundsVolumeDictionary[sound]-0.1f){
			ambientSound.volume += 0.05f;
			yield return new WaitForSeconds(0.05f*2);
		}
		ambientSound.volume = fxSoundsVolumeDictionary [sound];


	}

	private IEnumerator endAttackingSound(){
		// Waits the attacking clip's length in scaled time, so the cheer can be chosen again only
		// once it has ended.
		yield return new WaitForSeconds(fxSoundsDictionary ["ambienteAtacando"].length);
		playAtacando = false;
	}


	/// <summary>
	/// Picks one random track, from the tutorial set when the game manager reports tutorial mode,
	/// applies its paired volume and loops it. Integer Random.Range excludes its maximum, so
	/// indices run from 0 to Length-1. All the work happens before the single zero-second yield.
	/// </summary>
	IEnumerator playMusicIngame(){
		int clipNumber = 0;
		if (SimpleGameManager.Instance != null && SimpleGameManager.Instance.tutorial) {
			clipNumber = UnityEngine.Random.Range (0, music_tutorial.Length);
			musicaSource.clip = music_tutorial [clipNumber];
			musicaSource.volume = music_tutorialVolume [clipNumber];
		} else {
			
			clipNumber = UnityEngine.Random.Range (0, music.Length);
			musicaSource.clip = music [clipNumber];
			musicaSource.volume = musicVolume [clipNumber];

		}

		musicaSource.Play ();
		musicaSource.loop = true;
		yield return new WaitForSeconds (0f);
	}


	/// <summary>
	/// Endless crowd ambience loop started from Start, counted in unscaled time so it keeps running
	/// while timeScale is 0. Each frame it may layer the attacking cheer; once the time since the
	/// last switch passes the current clip's length it starts the next clip and handles any goal
	/// reaction.
	/// </summary>
	IEnumerator playAmbienteDefault()
	{
		string ambiente = "ambiente";
		var waitSeconds = 0.0f;
		playAtacando = false;
		bool changeSmooth = false;
		// A zero delay lets the switch block run on the very first frame.
		ambientDelayTime = 0;
		while (true) {
			yield return new WaitForEndOfFrame ();
			waitSeconds += Time.unscaledDeltaTime;

			// The cheer is considered only near the goal, while no cheer runs and the ambient clip
			// is none of the attack, goal or nearGoal clips, so those three keys must exist. A
			// 1-in-3 roll each frame then fires it through PlayFx, layered over the bed, and
			// endAttackingSound re-arms it.
			if (!playAtacando)
			if (AreCloseToGoal)
			if (ambientSound.clip != fxSoundsDictionary ["ambienteAtacando"])
			if (ambientSound.clip != fxSoundsDictionary ["goal"])
			if (ambientSound.clip != fxSoundsDictionary ["nearGoal"])
			if (Random.Range (0, 3) == 0) {
				playAtacando = true;
				changeSmooth = true;
				StartCoroutine(endAttackingSound());
                PlayFx("ambienteAtacando");
            }

            if (waitSeconds > ambientDelayTime) {
				ambiente = "ambiente";

				// One switch in four plays the oleole clip instead of the plain bed.
				if (UnityEngine.Random.Range (0, 4) == 0) {
					ambiente = "oleole";
					changeSmooth = false;
				}
				// Goal reaction: team 0 or 1 in the first half plays the attacking cheer; team 1
				// in the second half fades in the murmur over 3 s; team 0 in the second half adds
				// nothing.
				if (AreGoaled) {
					AreGoaled = false;
                    changeSmooth = false;
                    if ((goalTeam == 0 && !SimpleGameManager.Instance.IsSecondTime ()) || (goalTeam == 1 && !SimpleGameManager.Instance.IsSecondTime ()))
					{  
                        PlayFx("ambienteAtacando");
					}
                    else if (goalTeam == 1)
					{
                        StartCoroutine (PlayFxWithFade ("ambienteMurmurando", 3));
                     }
				}
					// Resetting the timer and starting the new clip makes its length the next
					// wait.
					waitSeconds = 0;
					playAmbiente (ambiente);
			}
		}
	}

    /// <summary>
    /// Called from Update when the dribbler has moved. It takes the squared horizontal distance
    /// from dribbler to ball, with y dropped, and compares it with the ball's
    /// LastDribblingDistance. Only a change above 0.5 counts, and only a growing gap picks fast
    /// run, run or walk from the dribbler's movement state. Example: stored 1.0 and now 2.0 plays a
    /// step; now 0.8 differs by 0.2 and is ignored.
    /// </summary>
    public void playRunning()
	{
		if (!matchData.Instance.sfx)
			return;
		float dribblingDistance = (SimpleGameManager.Instance.Ball.Dribbler.transform.position.x*Vector3.right
			+SimpleGameManager.Instance.Ball.Dribbler.transform.position.z*Vector3.forward
			-(SimpleGameManager.Instance.Ball.transform.position.x*Vector3.right
				+ SimpleGameManager.Instance.Ball.transform.position.z*Vector3.forward)).sqrMagnitude;
        
        if (Mathf.Abs(dribblingDistance-SimpleGameManager.Instance.Ball.LastDribblingDistance) > 0.5f ){
			if (dribblingDistance > SimpleGameManager.Instance.Ball.LastDribblingDistance)
			{
				string code;

				if(SimpleGameManager.Instance.Ball.Dribbler.IsRunning())
                {
					code = "fast run";
                }
                else if(SimpleGameManager.Instance.Ball.Dribbler.Mover.IsJogging)
                {
                    code = "run";
                }
                else
				{
					code = "walk";
                }

                if (fxSoundsDictionary.ContainsKey(code))
                {
                    // At most one new step every 0.5 s, measured by runningStackCounter.
                    if(runningStackCounter > 0.5f){
	                    // The template source itself is used, not a pooled copy, so each footstep
	                    // replaces the previous one on it; runningSource remembers it for
	                    // stopRunning.
	                    AudioSource newSource = audioSource;
	                    newSource.clip = fxSoundsDictionary[code];
	                    newSource.volume = fxSoundsVolumeDictionary[code];
	                    runningStackCounter = 0;
                        if (runningSource != null)
                            runningSource.Stop();
                        
                        runningSource = newSource;
	                    newSource.loop = false;
	                    newSource.Play();
                    }
                }
                else
                {
					Debug.Log("FX NOT FOUND " + code);
                }
            }
            // Stored only after a significant change, so small drifts add up until they pass 0.5.
            SimpleGameManager.Instance.Ball.LastDribblingDistance = dribblingDistance;
        }
    }

	/// <summary>
	/// Plays a random clip from onomatopeyas at full volume on a pooled source; an empty array
	/// makes index 0 out of range.
	/// </summary>
	private void playOnomatopeya()
	{
		if (!matchData.Instance.sfx)
			return;
		int onomatopeyaSound = Random.Range (0, onomatopeyas.Length);
		
		AudioSource tmpSource = getAudioSource();
		tmpSource.clip = onomatopeyas [onomatopeyaSound];	
		tmpSource.volume = 1.00f;
		tmpSource.Play ();
	}

	/// <summary>
	/// Stops the last footstep source and sets runningSpeed to -1.
	/// </summary>
	public void stopRunning(){

		if (runningSource!=null)
			runningSource.Stop();
		runningSpeed = -1;

	}



    /// <summary> 
    /// Adds a component of the original's type to the destination. 
    /// </summary> 
    private Component CopyComponent(Component original, GameObject destination)
    {
        // No settings are carried over, so the copy keeps AudioSource defaults whatever the
        // original's settings are.
        System.Type type = original.GetType();
        Component copy = destination.AddComponent(type);
        return copy;
    }

    /// <summary>
    /// Layers a keyed clip on the ambient source without replacing its clip; it does not check the
    /// sfx flag.
    /// </summary>
    public void PlayOverLappingAmbient(string code){
        
        if (fxSoundsDictionary.ContainsKey(code))
        {
            ambientSound.PlayOneShot(fxSoundsDictionary[code]);
        }
    }


    /// <summary>
    /// Runs before any Start, so other components' Start methods can already use Instance and the
    /// dictionaries.
    /// </summary>
    void Awake()
    {
        instance = this;
        audioSource = GetComponent<AudioSource>();

        fxSoundsDictionary = new Dictionary<string, AudioClip>();
        // Dictionary.Add throws on a repeated key, so each fxSounds key must appear once.
        for (int i = 0; i < fxSounds.Count; i++)
        {
            fxSoundsDictionary.Add(fxSounds[i].key, fxSounds[i].audioClip);
        }

        fxSoundsVolumeDictionary = new Dictionary<string, float>();
        for (int i = 0; i < fxSounds.Count; i++)
        {
            fxSoundsVolumeDictionary.Add(fxSounds[i].key, fxSounds[i].volume);
        }
    }    

    // Use this for initialization
    void Start()
    {
		sayingPowerUp = false;
		endedMatch = false;
        //Instantiate audio sources
        audioSources = new List<AudioSource>();
        // The pool starts at SimultaneousSoundsQuantity sources, all added to this GameObject.
        for (int i = 0; i < SimultaneousSoundsQuantity; ++i)
        {
            AudioSource tmpSource = (AudioSource)CopyComponent(audioSource, gameObject);
            audioSources.Add(tmpSource);
        }

		// The ambience loop starts only if sfx is on at Start; turning sfx on later does not start
		// it.
		if (matchData.Instance.sfx)
        	StartCoroutine(playAmbienteDefault());

		// Music likewise starts only here or in OnBackToGame.
		if(matchData.Instance.music)
        StartCoroutine(playMusicIngame());

		SetVoiceAudioSource ();
    }

	/// <summary>
	/// Creates a child GameObject with its own AudioSource so voice lines never compete with the
	/// pool.
	/// </summary>
	void SetVoiceAudioSource()
	{
		GameObject obj = new GameObject();
		obj.transform.SetParent (transform);
		obj.name = "Voice Audio Source";
		voiceAudioSource = obj.AddComponent<AudioSource> ();
	}


    /// <summary>
    /// Subscribes each handler by event name; OnDisable must remove the same pairs, so a new event
    /// needs a line in both methods.
    /// </summary>
    public void OnEnable()
    {
    	EventManager.StartListening("tutorialMove", OnTutorialMove);
    	EventManager.StartListening("tutorialRun", OnTutorialRun);
    	EventManager.StartListening("tutorialPass", OnTutorialPass);
    	EventManager.StartListening("tutorialSlideTackle", OnTutorialSlideTackle);
    	EventManager.StartListening("tutorialJump", OnTutorialJump);
    	EventManager.StartListening("tutorialSpin", OnTutorialSpin);
    	EventManager.StartListening("tutorialShoot", OnTutorialShoot);
    	
        EventManager.StartListening("goal", OnGoal);
        EventManager.StartListening("penaltyGoal", OnPenaltyGoal);
        EventManager.StartListening("hattrick", OnHatTrick);
        EventManager.StartListening("matchIncredible", OnMatchIncredible);
        EventManager.StartListening("hurryUpVoice", OnHurryUpVoice);
        EventManager.StartListening("onlyOneTeamIsPlaying", OnOnlyOnePlayerIsPlaying);
        EventManager.StartListening("goalkeeperImpossible", OnGoalkeeperImpossible);
        EventManager.StartListening("alonePlayer", OnAlonePlayer);
        EventManager.StartListening("mustWin", OnMustWin);

		EventManager.StartListening("pass", OnPass);
		EventManager.StartListening("ball recover", OnBallRecover);
		EventManager.StartListening("clear", OnClear);
		// onlyShoot reuses OnClear, so it gets the same mid-strength shot sound.
		EventManager.StartListening("onlyShoot", OnClear);
		EventManager.StartListening("shoot", OnShoot);
		EventManager.StartListening("goalkick", OnGoalKick);
		EventManager.StartListening("corner", OnCorner);
		EventManager.StartListening("match start", OnMatchStart);
		EventManager.StartListening("kickOff", OnKickOff);
		EventManager.StartListening("lateral", OnLateral);
		EventManager.StartListening("catch", OnCatch);
		EventManager.StartListening("goalkeeperclear", OnGoalKeeperClear);
        EventManager.StartListening("goalkeeperPass", OnGoalkeeperPass);
		EventManager.StartListening("welcome", OnWelcome);
		EventManager.StartListening("startReplay",OnStartReplay);
		EventManager.StartListening("center",OnCenter);
		EventManager.StartListening("lobbing",OnLobbing);
		EventManager.StartListening("foul", OnFoul);
		EventManager.StartListening("penalty", OnPenalty);
		EventManager.StartListening("showResults", OnShowResults);
		EventManager.StartListening("voiceResults", OnVoiceResults);

		EventManager.StartListening("endMatch", OnEndMatch);
		EventManager.StartListening("penaltyKick", OnPenaltyKick);
		
		EventManager.StartListening("firsttimeend", OnFirstTimeEnd);
		EventManager.StartListening("timeend", OnTimeEnd);

		EventManager.StartListening("changeteamside", OnChangeTeamSide);
		EventManager.StartListening("ballbounce", OnBallBounce);
		EventManager.StartListening("tackle", OnTackle);

		EventManager.StartListening("neargoal", OnNearGoal);
		EventManager.StartListening("pushhit", OnPushHit);
		EventManager.StartListening("pushTry", OnPushTry);
		EventManager.StartListening("goalpost", OnGoalPost);
		EventManager.StartListening("jump", OnPlayerJump);
		EventManager.StartListening("jumpTry", OnPlayerJumpTry);
		EventManager.StartListening("header", OnPlayerHeader);

		EventManager.StartListening("PowerUpSpeed", OnPowerUpSpeed);
		EventManager.StartListening("PowerUpPowerBar", OnPowerUpPowerBar);
		EventManager.StartListening("PowerUpDoubleGoal", OnPowerUpDoubleGoal);
		EventManager.StartListening("PowerUpSuperShoot", OnPowerUpSuperShoot);
		EventManager.StartListening("PowerUpTackle", OnPowerUpTackle);

		EventManager.StartListening("weatherSunny", OnWeatherSunny);
		EventManager.StartListening("weatherAfternoon", OnWeatherAfternoon);
		EventManager.StartListening("weatherRain", OnWeatherRain);
		EventManager.StartListening("weatherSnow", OnWeatherSnow);
		EventManager.StartListening("weatherNight", OnWeatherNight);
		EventManager.StartListening("relatorMatch", OnRelatorMatch);

		// OnMenu and onPauseMenu share one handler.
		EventManager.StartListening("OnMenu", OnPauseMenu);
		EventManager.StartListening("onPauseMenu", OnPauseMenu);
		EventManager.StartListening("backToGame", OnBackToGame);

		EventManager.StartListening("coinsWin", OnCoinsWin);





    }

    /// <summary>
    /// Mirrors OnEnable pair for pair.
    /// </summary>
    public void OnDisable()
    {
		EventManager.StopListening("tutorialMove", OnTutorialMove);
		EventManager.StopListening("tutorialRun", OnTutorialRun);
		EventManager.StopListening("tutorialPass", OnTutorialPass);
		EventManager.StopListening("tutorialSlideTackle", OnTutorialSlideTackle);
		EventManager.StopListening("tutorialJump", OnTutorialJump);
		EventManager.StopListening("tutorialSpin", OnTutorialSpin);
		EventManager.StopListening("tutorialShoot", OnTutorialShoot);
    	
		EventManager.StopListening("goal", OnGoal);
		EventManager.StopListening("penaltyGoal", OnPenaltyGoal);
		EventManager.StopListening("hattrick", OnHatTrick);
		EventManager.StopListening("matchIncredible", OnMatchIncredible);
		EventManager.StopListening("hurryUpVoice", OnHurryUpVoice);
		EventManager.StopListening("onlyOneTeamIsPlaying", OnOnlyOnePlayerIsPlaying);
		EventManager.StopListening("goalkeeperImpossible", OnGoalkeeperImpossible);
		EventManager.StopListening("alonePlayer", OnAlonePlayer);
		EventManager.StopListening("mustWin", OnMustWin);

		EventManager.StopListening("pass", OnPass);
		EventManager.StopListening("ball recover", OnBallRecover);
		EventManager.StopListening("clear", OnClear);
		EventManager.StopListening("onlyShoot", OnClear);
		EventManager.StopListening("shoot", OnShoot);
		EventManager.StopListening("goalkick", OnGoalKick);
		EventManager.StopListening("corner", OnCorner);
		EventManager.StopListening("match start", OnMatchStart);
		EventManager.StopListening("kickOff", OnKickOff);
		EventManager.StopListening("lateral", OnLateral);
		EventManager.StopListening("catch", OnCatch);
		EventManager.StopListening("goalkeeperclear", OnGoalKeeperClear);
        EventManager.StopListening("goalkeeperPass", OnGoalkeeperPass);
		EventManager.StopListening("welcome", OnWelcome);
		EventManager.StopListening("startReplay",OnStartReplay);
		EventManager.StopListening("center",OnCenter);
		EventManager.StopListening("lobbing",OnLobbing);
		EventManager.StopListening("foul", OnFoul);
		EventManager.StopListening("penalty", OnPenalty);
        EventManager.StopListening("showResults", OnShowResults);
        EventManager.StopListening("voiceResults", OnVoiceResults);
		EventManager.StopListening("endMatch", OnEndMatch);
        EventManager.StopListening("penaltyKick", OnPenaltyKick);


        EventManager.StopListening("firsttimeend", OnFirstTimeEnd);
		EventManager.StopListening("timeend", OnTimeEnd);

		EventManager.StopListening("changeteamside", OnChangeTeamSide);
		EventManager.StopListening("ballbounce", OnBallBounce);
		EventManager.StopListening("tackle", OnTackle);

		EventManager.StopListening("neargoal", OnNearGoal);
		EventManager.StopListening("pushhit", OnPushHit);
		EventManager.StopListening("pushTry", OnPushTry);
		EventManager.StopListening("goalpost", OnGoalPost);
		EventManager.StopListening("jump", OnPlayerJump);
		EventManager.StopListening("jumpTry", OnPlayerJumpTry);
		EventManager.StopListening("header", OnPlayerHeader);

		EventManager.StopListening("PowerUpSpeed", OnPowerUpSpeed);
		EventManager.StopListening("PowerUpPowerBar", OnPowerUpPowerBar);
		EventManager.StopListening("PowerUpDoubleGoal", OnPowerUpDoubleGoal);
		EventManager.StopListening("PowerUpSuperShoot", OnPowerUpSuperShoot);
		EventManager.StopListening("PowerUpTackle", OnPowerUpTackle);

		EventManager.StopListening("weatherSunny", OnWeatherSunny);
		EventManager.StopListening("weatherAfternoon", OnWeatherAfternoon);
		EventManager.StopListening("weatherRain", OnWeatherRain);
		EventManager.StopListening("weatherSnow", OnWeatherSnow);
		EventManager.StopListening("weatherNight", OnWeatherNight);
		EventManager.StopListening("relatorMatch", OnRelatorMatch);

		EventManager.StopListening("OnMenu", OnPauseMenu);
		EventManager.StopListening("onPauseMenu", OnPauseMenu);
		EventManager.StopListening("backToGame", OnBackToGame);

		EventManager.StopListening("coinsWin", OnCoinsWin);

    }

    // Update is called once per frame
    void Update()
    {
		// goalCounter runs from 0 to 3 s in scaled time after a goal, then parks at -1 until
		// OnGoal resets it. Example: at 60 fps it passes 3 after about 180 frames and becomes -1
		// on the next one.
		if (goalCounter != -1)
		if (goalCounter < 3)
			goalCounter += Time.deltaTime;
		else if(goalCounter != -1)
			goalCounter = -1;

		// The else below belongs to the GetIndex test, so footsteps stop and the sample resets
		// only when the dribbler has index 0; with no dribbler neither branch runs.
		if (SimpleGameManager.Instance.Ball.Dribbler != null)
		if (SimpleGameManager.Instance.Ball.Dribbler.GetIndex () != 0) {
			// Only the x distance to the dribbler's goal point is measured; under 30 units counts
			// as close.
			float pointGoal = Mathf.Abs (SimpleGameManager.Instance.Ball.Dribbler.getGoalPoint ().x - SimpleGameManager.Instance.Ball.Dribbler.transform.position.x);
			if (pointGoal < 30)
				AreCloseToGoal = true;
			else
				AreCloseToGoal = false;
			
			
			
				if (lastPlayerPosition == Vector3.zero) {
					lastPlayerPosition = SimpleGameManager.Instance.Ball.Dribbler.transform.position;
					runningCounter = 0.5f;
				}
				
				// Every 0.1 s the squared movement since the last sample is checked: above 0.1,
				// about 0.32 units, it updates the sample and calls playRunning; below it stops
				// the footsteps; exactly 0.1 does neither.
				if (runningCounter < 0) {
					runningCounter = 0.1f;
					float distance = (lastPlayerPosition - SimpleGameManager.Instance.Ball.Dribbler.transform.position).sqrMagnitude;
					if (distance > 0.1f) {
						lastPlayerPosition = SimpleGameManager.Instance.Ball.Dribbler.transform.position;
						playRunning ();
					}
					else if(distance < 0.1f){
						stopRunning ();
					}
				}
				
			


			runningCounter -= Time.deltaTime;

		} else if (runningSource != null)
		if (runningSource.isPlaying) {
			stopRunning();
			lastPlayerPosition = Vector3.zero;
			
		}
		
		// Grows every frame whatever the dribbler does, so the footstep cooldown keeps running.
		runningStackCounter += Time.deltaTime;
    }



	/// <summary>
	/// Waits in real time, so the line still plays while timeScale is 0, and plays it through
	/// PlayFx on a pooled source rather than the voice source.
	/// </summary>
	private IEnumerator tutorialVoice(string sound, float time)
	{
		yield return new WaitForSecondsRealtime(time);
		PlayFx(sound);
	}
	private void OnTutorialMove(EventData arg0)
	{
		// Integer Random.Range(1,3) yields 1 or 2, so variants 1 and 2 of each key must exist;
		// handlers below follow the same pattern with their own ranges.
		StartCoroutine(tutorialVoice("tutorialMove" + UnityEngine.Random.Range(1,3), 1));
	}
	private void OnTutorialRun(EventData arg0)
	{
		StartCoroutine(tutorialVoice("tutorialRun" + UnityEngine.Random.Range(1,3), 1));
	}
	private void OnTutorialPass(EventData arg0)
	{
		StartCoroutine(tutorialVoice("tutorialPass" + UnityEngine.Random.Range(1,3), 1));
	}
	private void OnTutorialSlideTackle(EventData arg0)
	{
		StartCoroutine(tutorialVoice("tutorialSlideTackle", 1));
	}
	private void OnTutorialJump(EventData arg0)
	{
		StartCoroutine(tutorialVoice("tutorialJump" + UnityEngine.Random.Range(1,3), 1));
	}
	private void OnTutorialSpin(EventData arg0)
	{
		StartCoroutine(tutorialVoice("tutorialSpin" + UnityEngine.Random.Range(1,3), 1));
	}
	private void OnTutorialShoot(EventData arg0)
	{
		StartCoroutine(tutorialVoice("tutorialShoot" + UnityEngine.Random.Range(1,3), 1));
	}

	/// <summary>
	/// The pause line plays unless the current state is GameManagerState_End; music stops either
	/// way.
	/// </summary>
	private void OnPauseMenu(EventData arg0)
	{
		if (SimpleGameManager.Instance!=null)
		if (SimpleGameManager.Instance.CurrentState as GameManagerState_End == null)
			PlayVoiceFx("voicePause", -1, false);
		musicaSource.Stop();
	}

	/// <summary>
	/// Music restarts with a fresh random track rather than resuming the old one.
	/// </summary>
	private void OnBackToGame(EventData arg0)
	{
		if(matchData.Instance.music)
		StartCoroutine(playMusicIngame());
	}


	/// <summary>
	/// Maps intensity to three shot sounds: below 0.3 low, between 0.3 and 0.6 mid, above 0.6 high.
	/// Example: 0.5 gives shoot mid, the value OnClear and delayShoot pass.
	/// </summary>
	private void playShoot(float intensity)
	{
		if (!matchData.Instance.sfx)
			return;
		if (intensity < 0.3f){
			PlayFx("shoot low");
		}
		else if (intensity > 0.3f && intensity < 0.6f) {
			PlayFx("shoot mid");
		}
		else if (intensity > 0.6f) {
			PlayFx("shoot high");
		}
	}

	private void OnCoinsWin(EventData arg0)
	{
		PlayFx("coins");
	}

	private void OnRelatorMatch(EventData arg0)
	{
		PlayVoiceFx("relatorMatch" + UnityEngine.Random.Range(1,3), -1, false);
	}
	private void OnWeatherSunny(EventData arg0)
	{
		PlayVoiceFx("weatherSunny" + UnityEngine.Random.Range(1,3), -1, false);
	}
	private void OnWeatherAfternoon(EventData arg0)
	{
		PlayVoiceFx("weatherAfternoon" + UnityEngine.Random.Range(1,3), -1, false);
	}
	private void OnWeatherRain(EventData arg0)
	{
		PlayVoiceFx("weatherRain" + UnityEngine.Random.Range(1,3), -1, false);
	}
	private void OnWeatherSnow(EventData arg0)
	{
		PlayVoiceFx("weatherSnow" + UnityEngine.Random.Range(1,3), -1, false);
	}
	private void OnWeatherNight(EventData arg0)
	{
		PlayVoiceFx("weatherNight" + UnityEngine.Random.Range(1,3), -1, false);
	}

	/// <summary>
	/// Queues power-up announcements: each waits until sayingPowerUp is free, takes it, plays the
	/// sting, waits time seconds, plays a random country clip for the team and waits its length,
	/// then plays the keyed line and waits its length before releasing the flag. The home or away
	/// mapping flips in the second half: team 1 in the second half gets a home clip. Teams other
	/// than 0 or 1 skip the country clip.
	/// </summary>
	IEnumerator delayPowerUpVoice(string sound, float time, int team)
	{
		yield return new WaitUntil(()=>!sayingPowerUp);
		sayingPowerUp=true;
		PlayFx ("powerup");
		yield return new WaitForSeconds (time);
		AudioClip audioclipteam = null;
		if ((team == 0 && !SimpleGameManager.Instance.IsSecondTime()) || (team==1 && SimpleGameManager.Instance.IsSecondTime()))
			audioclipteam = matchData.Instance.homeTeam.country.audios [UnityEngine.Random.Range(0,matchData.Instance.homeTeam.country.audios.Length)];

		if((team == 1 && !SimpleGameManager.Instance.IsSecondTime()) || (team==0 && SimpleGameManager.Instance.IsSecondTime()))
			audioclipteam = matchData.Instance.awayTeam.country.audios[UnityEngine.Random.Range(0,matchData.Instance.awayTeam.country.audios.Length)];

		if(audioclipteam!=null)
		{
			PlayVoiceClip (audioclipteam);
			yield return new WaitForSeconds (audioclipteam.length);
		}		
		
		PlayVoiceFx(sound, -1, false);
		// The flag is held for the keyed clip's full length; the indexer requires the key to
		// exist.
		yield return new WaitForSeconds(fxSoundsDictionary[sound].length);
		sayingPowerUp = false;
	}



	private void OnPowerUpSpeed(EventData arg0)
	{
		StartCoroutine(delayPowerUpVoice("powerUpSpeed1",0.7f, arg0.intData));
	}

	private void OnPowerUpTackle(EventData arg0)
	{
		StartCoroutine(delayPowerUpVoice("powerUpTackle1",0.7f, arg0.intData));
	}

	private void OnPowerUpDoubleGoal(EventData arg0)
	{
		StartCoroutine(delayPowerUpVoice("powerUpDoubleGoal1",0.7f, arg0.intData));
	}

	private void OnPowerUpPowerBar(EventData arg0)
	{
		StartCoroutine(delayPowerUpVoice("powerUpPowerBar1", 0.7f, arg0.intData));
	}
	
	private void OnPowerUpSuperShoot(EventData arg0)
	{
		StartCoroutine(delayPowerUpVoice("powerUpPowerBar1", 0.7f, arg0.intData));
	}


	/// <summary>
	/// After 2 real seconds plays one of relator2goal1 to relator2goal21 through PlayFx.
	/// </summary>
	private IEnumerator RelatorGoal()
	{
		yield return new WaitForSecondsRealtime(2f);
		PlayFx("relator2goal" + UnityEngine.Random.Range(1,22));
	}

	/// <summary>
	/// Stores the scoring team for the ambience loop, fades in the goal crowd over 2 s, whistles,
	/// plays one of twelve goal calls, flags AreGoaled and restarts goalCounter at 0, which opens
	/// the 3 s window the voice guards check.
	/// </summary>
	private void OnGoal(EventData eventData)
	{
		goalTeam = eventData.intData;
        Announcer("goal");
		if(matchData.Instance.sfx)
        	StartCoroutine(PlayFxWithFade("goal", 2f));
        PlayFx("whistle");
		PlayVoiceFx("voiceGoal"+UnityEngine.Random.Range(1,13));
        AreGoaled = true;
		goalCounter = 0;
		StartCoroutine(RelatorGoal());
    }

	private void OnPenaltyGoal(EventData eventData)
	{
		// ignoreEndMatch lets the goal call play after the match has ended; goalCounter is left as
		// it is.
		PlayVoiceFx("voiceGoal"+UnityEngine.Random.Range(1,13), -1, true);
	}

	/// <summary>
	/// After delayTime real seconds plays hattrick1 or hattrick2.
	/// </summary>
	private IEnumerator HatTrickDelay(float delayTime)
	{
		yield return new WaitForSecondsRealtime(delayTime);
		PlayVoiceFx("hattrick"+UnityEngine.Random.Range(1,3));
	}

	private void OnHatTrick(EventData eventData)
	{
		StartCoroutine(HatTrickDelay(4.5f));
	}

	/// <summary>
	/// After delayTime real seconds plays onlyOne1 or onlyOne2.
	/// </summary>
	private IEnumerator OnlyOneDelay(float delayTime)
	{
		yield return new WaitForSecondsRealtime(delayTime);
		PlayVoiceFx("onlyOne"+UnityEngine.Random.Range(1,3));
	}

	private void OnOnlyOnePlayerIsPlaying(EventData eventData)
	{
	}

	private void OnGoalkeeperImpossible(EventData eventData)
	{
		PlayVoiceFx("goalkeeperImpossible"+UnityEngine.Random.Range(1,3));
	}

	private void OnMatchIncredible(EventData eventData)
	{
		PlayVoiceFx("matchIncredible"+UnityEngine.Random.Range(1,3));
	}

	private void OnHurryUpVoice(EventData eventData)
	{
		PlayVoiceFx("hurryUpVoice"+UnityEngine.Random.Range(1,3));
	}

	private void OnAlonePlayer(EventData eventData)
	{
		PlayVoiceFx("alonePlayer"+UnityEngine.Random.Range(1,3));
	}

	private void OnMustWin(EventData eventData)
	{
		PlayVoiceFx("mustWin"+UnityEngine.Random.Range(1,3));
	}


	/// <summary>
	/// Same intensity bands as playShoot, mapped to three pass sounds.
	/// </summary>
	private void OnPass(EventData eventData)
	{
        Announcer("pass");
        float intensity = eventData.floatData;
		if (intensity < 0.3f){
            PlayFx ("pase suave");
		}
		else if (intensity > 0.3f && intensity < 0.6f) {
			PlayFx ("pase medio");
		}
		else if (intensity > 0.6f) {
			PlayFx ("pase fuerte");
		}
	}

    private void OnBallRecover(EventData eventData)
    {
        Announcer("ball recover");
    }

    /// <summary>
    /// A player whose GetID is 0 gets the shot sound after the zero-second coroutine wait; others
    /// get it immediately.
    /// </summary>
    private void OnClear(EventData eventData)
    {
        Announcer("clear");
		if (eventData.gamePlayer.GetID() == 0)
			StartCoroutine (delayShoot ());
		else
        	playShoot(0.5f);

    }

	private IEnumerator delayShoot(){
		yield return new WaitForSeconds (0f);
		playShoot(0.5f);
	}

    /// <summary>
    /// Plays the shot by strength, adds an onomatopoeia one time in four and, outside the tutorial,
    /// a shot call that ignores the end-of-match block.
    /// </summary>
    private void OnShoot(EventData eventData)
    {
        Announcer("shoot");
        playShoot(eventData.floatData);
		if (UnityEngine.Random.Range (0, 4) == 0)
			PlayFx ("shootOnomatopeya2");

		if (!SimpleGameManager.Instance.tutorial)
			PlayVoiceFx ("voiceShoot" + UnityEngine.Random.Range (1, 5), -1,true);
			
    }

    private void OnGoalKick(EventData eventData)
    {
        Announcer("goalkick");
        PlayFx("whistle");
		PlayVoiceFx ("voiceGoalKick" + UnityEngine.Random.Range (1, 5));
    }

    /// <summary>
    /// The corner call goes through PlayFx on a pooled source, so it overlaps other lines and skips
    /// the voice guards.
    /// </summary>
    private void OnCorner(EventData eventData)
    {
        PlayFx("whistle");
        PlayFx("voiceCorner" + UnityEngine.Random.Range(1, 5));
    }

    private void OnMatchStart(EventData eventData)
    {
        Announcer("match start");
    }

	private void OnKickOff(EventData arg0)
	{
		PlayVoiceFx ("voiceKickOff" + UnityEngine.Random.Range (1, 6));
		PlayFx ("whistle3");
	}

    private void OnLateral(EventData eventData)
    {
        Announcer("lateral");
		PlayVoiceFx ("voiceThrowIn" + UnityEngine.Random.Range (1, 5));
    }

    /// <summary>
    /// floatData is logged as the ball speed; above 700 a super save line is added.
    /// </summary>
    private void OnCatch(EventData eventData)
    {
		Debug.Log ("goalkeeper save ball speed " + eventData.floatData);
        Announcer("catch");
        PlayFx("catch");
		if (eventData.floatData > 700) {
			PlayVoiceFx ("voiceSuperBSave" + UnityEngine.Random.Range (1, 4));
		}
    }

    /// <summary>
    /// Same super save lines, with a higher threshold of 850.
    /// </summary>
    private void OnGoalKeeperClear(EventData eventData)
    {
        PlayFx("goalkeeperclear");
		if (eventData.floatData > 850) {
			PlayVoiceFx ("voiceSuperBSave" + UnityEngine.Random.Range (1, 4));
		}
    }

    private void OnGoalkeeperPass(EventData eventData)
    {
        PlayFx("goalkeeperPass");
    }

    private void OnWelcome(EventData eventData)
    {
        Announcer("welcome");
    }

	private void OnStartReplay(EventData arg0)
	{
		PlayVoiceFx ("voiceReplay" + UnityEngine.Random.Range (1, 4));
	}

    private void OnCenter(EventData eventData)
    {
        PlayFx("center");
		PlayVoiceFx ("voiceCenter" + UnityEngine.Random.Range (1, 5));
    }

    /// <summary>
    /// A player whose GetID is 0 gets the delayed mid shot sound; others get the center sound.
    /// </summary>
    private void OnLobbing(EventData eventData)
    {
        Announcer("lobbing");
		if (eventData.gamePlayer.GetID() == 0)
			StartCoroutine (delayShoot ());
		else
        	PlayFx("center");
    }

    private void OnFoul(EventData eventData)
    {
        
        playOnomatopeya();
        PlayFx("personajeCae");
        // Only one foul in four gets a voice line, unlike OnPenalty which always adds one.
        if (UnityEngine.Random.Range(0, 4) == 0)
        	PlayVoiceFx("voiceTackle" + UnityEngine.Random.Range(1, 4));
        
    }

    /// <summary>
    /// Whistles, plays an onomatopoeia, fades in the booing crowd over 3 s and always adds a tackle
    /// call.
    /// </summary>
    private void OnPenalty(EventData eventData)
    {
		PlayFx("whistle2");
        playOnomatopeya();
		if(matchData.Instance.sfx)
        	StartCoroutine(PlayFxWithFade("ambienteAbucheando", 3));
		PlayVoiceFx("voiceTackle" + UnityEngine.Random.Range(1, 4));
    }

    /// <summary>
    /// Zero-second wait, then a penalty call that ignores the end-of-match block.
    /// </summary>
    IEnumerator PenaltyKick()
    {
        yield return new WaitForSeconds(0f);
        PlayVoiceFx("voicePenaltyKick" + UnityEngine.Random.Range(1, 5),-1, true);
    }

    private void OnPenaltyKick(EventData arg0)
    {
      StartCoroutine(PenaltyKick());
    }

	/// <summary>
	/// After 4 real seconds re-fires the voiceResults event, which reaches OnVoiceResults through
	/// its subscription; this is the showResults to VoiceResults chain.
	/// </summary>
	private IEnumerator voiceResults()
	{
		yield return new WaitForSecondsRealtime(4);
		EventManager.TriggerEvent("voiceResults",EventManager.Instance.GetEventData());
	}

    /// <summary>
    /// After 1 real second plays one of four end-of-match lines, allowed past the endedMatch block.
    /// </summary>
    IEnumerator voiceEndMatch()
	{
        yield return new WaitForSecondsRealtime(1f);
		PlayVoiceFx("voiceEndMatch" + UnityEngine.Random.Range(1,5), -1, true);
	}

	private void OnShowResults(EventData arg0)
	{
		StartCoroutine(voiceResults());
	}

    private void OnEndMatch(EventData arg0)
    {
		StartCoroutine(voiceEndMatch());
	}

    /// <summary>
    /// Reads score index 1, then index 0 one scaled second later, as keys such as voice2 for a
    /// score of 2; a missing key is only logged by PlayFx.
    /// </summary>
    IEnumerator VoiceResults()
	{
		PlayFx("voice" + SimpleGameManager.Instance.Score[1]);
		yield return new WaitForSeconds(1);
		PlayFx("voice" + SimpleGameManager.Instance.Score[0]);
	}

	private void OnVoiceResults(EventData arg0)
	{
		StartCoroutine(VoiceResults());
	}

    private void OnTimeEnd(EventData eventData)
    {
        PlayFx("whistle");
    }

    private void OnFirstTimeEnd(EventData eventData)
    {
        PlayFx("whistle");
		PlayVoiceFx("voiceHalfTime" + UnityEngine.Random.Range(1, 5));
    }

    private void OnChangeTeamSide(EventData eventData)
    {
        Announcer("changeteamside");
    }

    private void OnKick(EventData eventData)
    {
        PlayFx("shoot");
    }

    /// <summary>
    /// Maps bounce speed to volume: the absolute value is clamped to 18, anything under 5.5 becomes
    /// 0, then it is divided by 18 and scaled by 0.3. Example: -9 gives 0.5 and then 0.15; 20 gives
    /// 0.3; 4 gives 0, still taking a pooled source. The result is never -1, so the configured
    /// volume is never used, and the shared event's floatData is overwritten.
    /// </summary>
    private void OnBallBounce(EventData eventData)
    {
		eventData.floatData=Mathf.Abs(eventData.floatData);

		if(eventData.floatData>18){
			eventData.floatData=18;
		}else if(eventData.floatData<5.5f){
			eventData.floatData=0;
		}
		float targetVolume=(eventData.floatData)/18;
	
    	PlayFx ("ballbounce", targetVolume*0.3f);
    }

    private void OnTackle(EventData eventData)
    {
        PlayFx("tackle");
    }
   

	private void OnNearGoal(EventData eventData)
	{
        PlayFx("nearGoal");
		PlayVoiceFx("voiceNearGoal" + UnityEngine.Random.Range(1, 3));
	}

	private void OnPushTry(EventData eventData)
	{
		PlayFx("pushTry");
	}

	private void OnPushHit(EventData eventData)
	{
		// Integer Random.Range(0,3) yields 0, 1 or 2, picking each push sound a third of the time.
		int zeroOrOne = Random.Range (0, 3);
		string sound;
		if (zeroOrOne == 0)
			sound = "empuja1";
		else if (zeroOrOne == 1)
			sound = "empuja2";
		else
			sound = "empuja3";
		PlayFx (sound);
	}

	private void OnGoalPost(EventData eventData)
	{
		PlayFx("goalPost");
		// Invoke finds the method by its name string, so renaming DelayedPostSavedThem breaks it;
		// the one-second delay follows timeScale.
		Invoke ("DelayedPostSavedThem", 1);
	}
	private void DelayedPostSavedThem()
	{
		// Plays only during GameManagerState_PlayOn; the stored postSavedThem key then makes
		// PlayVoiceFx drop the next non-goal line.
		if (SimpleGameManager.Instance.CurrentState as GameManagerState_PlayOn != null)
			PlayVoiceFx ("postSavedThem" + UnityEngine.Random.Range (1, 3));
	}

	private void OnPlayerJump(EventData eventData)
	{
		// Even odds between the two jump sounds.
		if(Random.Range(0,2)==0)
			PlayFx("playerJump1");
		else
			PlayFx("playerJump2");
	}

	private void OnPlayerJumpTry(EventData eventData)
	{
		PlayFx ("playerJumpTry");
	}
	private void OnPlayerHeader(EventData eventData)
	{
		if(Random.Range(0,2)==0)
			PlayFx("playerHeader1");
		else
			PlayFx("playerHeader2");
		// A header adds one of three header calls after the header sound.
		PlayVoiceFx ("voiceHeader" + UnityEngine.Random.Range (1, 4));
	}

}
