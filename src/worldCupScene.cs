/*
 * Runs the hub screen of the international cup mode. On load it reads the shared worldCupData and
 * matchData singletons, simulates the computer matches for the stage the player has reached, and
 * picks the player's next opponent. It then shows either the selected group's table or the
 * knockout bracket with its scores. The player's side is taken to be countries[0].row[0], and that
 * row's instancia value decides which matches Start simulates, which voice chain plays and which
 * view updateGroup builds. Update then reads each connected controller to move between the play
 * and groups buttons, page through groups, change the jersey or leave, while isIntroRunning locks
 * input during the intro and win overlays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Unity calls Start once when the scene loads and Update every frame after that. Everything that
/// must outlive the scene is kept in the worldCupData and matchData singletons, not in these
/// fields.
/// </summary>
public class worldCupScene : MonoBehaviour {

	/// <summary>
	/// Display letters for the eight groups, indexed by selectedGroup. PrevGroup and NextGroup wrap
	/// the index within 0..7, so it always stays inside this array.
	/// </summary>
	string[] LetrasGrupos = { "A", "B", "C", "D", "E", "F", "G", "H" };

	[SerializeField] controllersManager controllersMan;
	[SerializeField] countriesMenuManager countriesMan;
	[SerializeField] buttonMenu ButtonPlayer;
	[SerializeField] buttonMenu ButtonGroups;

	//Frames
	[SerializeField] GameObject NextMathText;
	[SerializeField] VTextInterface NextMatchCountry1;
	[SerializeField] VTextInterface NextMatchCountry2;
	[SerializeField] VTextInterface NextMatchSeparator;
	[SerializeField] Renderer NextMatchBandera1;
	[SerializeField] Renderer NextMatchBandera2;

	// Groups
	[SerializeField] Renderer[] Groupflags;
	/// <summary>
	/// The group columns are ordered by standing. Slot 0 is the place calculate returns as first,
	/// not row 0 of the group data, and Groupflags uses the same order.
	/// </summary>
	[SerializeField] TextMesh[] GroupWins;
	[SerializeField] TextMesh[] GroupLooses;
	[SerializeField] TextMesh[] GroupDraw;
	[SerializeField] TextMesh[] GroupPoints;

	// cup
	[SerializeField] RawImage[] OctavosFlags;
	/// <summary>
	/// Bracket flags filled by updateGroup: 16 for the round of 16, 8 for the quarters, 4 for the
	/// semis and 2 for the final. Flags 2n and 2n+1 of each array form one tie.
	/// </summary>
	[SerializeField] RawImage[] CuartosFlags;
	[SerializeField] RawImage[] SemifinalFlags;
	[SerializeField] RawImage[] FinalFlags;
	[SerializeField] RawImage ChampionFlag;

	[SerializeField] GameObject GroupsContainer;
	[SerializeField] GameObject CupContainer;

	[SerializeField] GamePlayer ModelHome;
	[SerializeField] GamePlayer ModelAway;

	[SerializeField] VTextInterface LetraGrupoText;
	[SerializeField] VTextInterface LetraWins;
	[SerializeField] VTextInterface LetraLoose;
	[SerializeField] VTextInterface LetraDraws;
	[SerializeField] VTextInterface LetraPts;

	[SerializeField] GameObject gameObjectsForAnimation;
	/// <summary>
	/// World-space x captured in Start. Every prev/next tween is an offset from this value, so
	/// repeated presses settle relative to the original spot.
	/// </summary>
	float gameObjectsForAnimationInitialPos;
	/// <summary>
	/// Each call to animatePrev or animateNext replaces the stored sequence with a new one.
	/// </summary>
	Sequence prevSequence, nextSequence;
	[Header("Animaciones Next and Previous")]
	[SerializeField] float AnimPrevOffset1 = -0.3f;
	[SerializeField] float AnimPrevDuration1 = 0.1f;
	[Space]
	[SerializeField] float AnimPrevOffset2 = 0.1f;
	[SerializeField] float AnimPrevDuration2 = 0.15f;
	[SerializeField] float AnimPrevDuration3 = 0.2f;
	/// <summary>
	/// The offset and duration fields below have no initializer, so they are 0 unless set in the
	/// inspector. With those zeros the third step glides back to the initial x and the fourth snaps
	/// there in no time.
	/// </summary>
	[Space]
	[SerializeField] float AnimPrevOffset3;
	[Space]
	[SerializeField] float AnimPrevOffset4;
	[SerializeField] float AnimPrevDuration4;
	[Space]
	[SerializeField] float AnimNextOffset1 = 0.3f;
	[SerializeField] float AnimNextDuration1 = 0.1f;
	[Space]
	[SerializeField] float AnimNextOffset2 = -0.1f;
	[SerializeField] float AnimNextDuration2 = 0.15f;
	[SerializeField] float AnimNextDuration3 = 0.2f;
	[Space]
	[SerializeField] float AnimNextOffset3;
	[Space]
	[SerializeField] float AnimNextOffset4;
	[SerializeField] float AnimNextDuration4;
	[Space]
	[SerializeField] Renderer downButton;
	[SerializeField] Renderer upButton;

	[SerializeField] GameObject botonPlay;
	[SerializeField] GameObject indicador;

	//Intro
	[SerializeField] CanvasGroup IntroContainer;
	[SerializeField] MeshRenderer IntroBandera;
	[SerializeField] float IntroWaitDuration = 1.0f;
	[SerializeField] float IntroDuration = 2.0f;
	[SerializeField] Text IntroText;
	/// <summary>
	/// Input lock shared by the intro and the win overlay. While it is true, Update skips all menu
	/// input and only handles the Select that dismisses the win screen.
	/// </summary>
	bool isIntroRunning;
	/// <summary>
	/// Index into countries for the group table. Group 0 holds the player's row and is the only
	/// group that shows the indicator.
	/// </summary>
	int selectedGroup;


	//Win
	[SerializeField] CanvasGroup WinContainer;
	[SerializeField] RawImage WinBandera;
	[SerializeField] Text WinText;
	[SerializeField] DOTweenAnimation WinAnimation;
	/// <summary>
	/// True while the win overlay waits for Select. Update clears it on the first press so the
	/// fade-out starts once.
	/// </summary>
	bool isWinRunning;
	/// <summary>
	/// Set when the stored stage is end and never cleared in this class. It blocks starting another
	/// match and stops EndIntro from unlocking input.
	/// </summary>
	bool inWinInstance;
	
	[SerializeField] AudioClip[] isEliminatedClips;
	[SerializeField] AudioClip[] WonTheLastMatchClips;

	/// <summary>
	/// Opponent of the match just played, copied from matchData before Start overwrites awayTeam
	/// with the next opponent. IsEliminatedVoiceCuartos announces it.
	/// </summary>
	ScriptableCountry awayLastMatch;

	[SerializeField] AudioClip[] youWinClips;

	[SerializeField] LockerDataContainer lockerData;

	[SerializeField] PauseInMenu pauseManager;

	// deberia ser un scene manager pero...
	[SerializeField] menumessage leaveConfirm;

	/// <summary>
	/// Hidden together with the next-match display when RealLose is set.
	/// </summary>
	[SerializeField] GameObject[] acceptInfoButtons;

	/// <summary>
	/// Score labels indexed like worldCupData.goals: slots 2n and 2n+1 are one tie. Slots 0..15 are
	/// the round of 16, 16..23 the quarters and 24..27 the semis. UpdateScores reads indices 0 to
	/// 31.
	/// </summary>
	public Text[] scoreText = new Text[30];


	/// <summary>
	/// Each of these four wrappers runs the full worldCupData.calculate ranking on one group's rows
	/// and keeps a single place. The result is a row index into that same array, so
	/// calculateFirst(countries[0].row) == 0 means the player's row leads group A.
	/// </summary>
	int calculateFirst(worldCupData.countryState[] array) {
		int first,second, third, fourth;

		Singleton<worldCupData>.Instance.calculate (array, out first, out second, out third, out fourth);
		return first;
	}

	int calculateSecond(worldCupData.countryState[] array) {
		int first,second, third, fourth;

		Singleton<worldCupData>.Instance.calculate (array, out first, out second, out third, out fourth);
		return second;
	}

	int calculateThird(worldCupData.countryState[] array) {
		int first,second, third, fourth;

		Singleton<worldCupData>.Instance.calculate (array, out first, out second, out third, out fourth);
		return third;
	}

	int calculateFourth(worldCupData.countryState[] array) {
		int first,second, third, fourth;

		Singleton<worldCupData>.Instance.calculate (array, out first, out second, out third, out fourth);
		return fourth;
	}

	/// <summary>
	/// Decides all eight round-of-16 ties and writes the winners into octavosWinners[0..7] and the
	/// scores into goals[2n] and goals[2n+1]. Ties n = 0..7 are A1–B2, C1–D2, B1–A2, D1–C2, E1–F2,
	/// G1–H2, F1–E2, H1–G2, where letters are countries 0..7 and the digits are group places. Each
	/// computer tie is a coin flip, and local is true when the first-named side wins.
	/// </summary>
	void simulateOctavos() {
		
		Debug.Log ("simulate round of 16");
		
		// Row 0 won group A, so tie 0 records the player's real result from LastPlayerScore in the
		// home slot and only tie 2 is random.
		if (calculateFirst(Singleton<worldCupData>.Instance.countries[0].row) == 0) {
			Singleton<worldCupData>.Instance.octavosWinners [0] = Singleton<worldCupData>.Instance.countries [0].row [0].country;
			UpdatePlayerGoals(0, true);

			// Integer Random.Range(0, 2) returns 0 or 1, a fair coin for the home side.
			if (UnityEngine.Random.Range (0, 2) == 0) {
				Singleton<worldCupData>.Instance.octavosWinners [2] = Singleton<worldCupData>.Instance.countries [1].row [calculateFirst (Singleton<worldCupData>.Instance.countries [1].row)].country;
				SimulateScore (4, true);
			} else {
				Singleton<worldCupData>.Instance.octavosWinners [2] = Singleton<worldCupData>.Instance.countries [0].row [calculateSecond (Singleton<worldCupData>.Instance.countries [0].row)].country;
				SimulateScore (4, false);
			}
		} else if (calculateSecond(Singleton<worldCupData>.Instance.countries[0].row) == 0) {
			Singleton<worldCupData>.Instance.octavosWinners [2] = Singleton<worldCupData>.Instance.countries [0].row [0].country;
			UpdatePlayerGoals(4, false);
			if (UnityEngine.Random.Range (0, 2) == 0) {
				Singleton<worldCupData>.Instance.octavosWinners [0] = Singleton<worldCupData>.Instance.countries [0].row [calculateFirst (Singleton<worldCupData>.Instance.countries [0].row)].country;
				SimulateScore (0, true);
			} else {
				Singleton<worldCupData>.Instance.octavosWinners [0] = Singleton<worldCupData>.Instance.countries [1].row [calculateSecond (Singleton<worldCupData>.Instance.countries [1].row)].country;
				SimulateScore (0, false);
			}

		} else {
			// Neither top place of group A belongs to row 0, so both ties involving group A are
			// drawn at random.
			if (UnityEngine.Random.Range (0, 2) == 0) {
				Singleton<worldCupData>.Instance.octavosWinners [0] = Singleton<worldCupData>.Instance.countries [0].row [calculateFirst (Singleton<worldCupData>.Instance.countries [0].row)].country;
				SimulateScore (0, true);
			} else {
				Singleton<worldCupData>.Instance.octavosWinners [0] = Singleton<worldCupData>.Instance.countries [1].row [calculateSecond (Singleton<worldCupData>.Instance.countries [1].row)].country;
				SimulateScore (0, false);
			}

			if (UnityEngine.Random.Range (0, 2) == 0) {
				Singleton<worldCupData>.Instance.octavosWinners [2] = Singleton<worldCupData>.Instance.countries [1].row [calculateFirst (Singleton<worldCupData>.Instance.countries [1].row)].country;
				SimulateScore (4, true);
			} else {
				Singleton<worldCupData>.Instance.octavosWinners [2] = Singleton<worldCupData>.Instance.countries [0].row [calculateSecond (Singleton<worldCupData>.Instance.countries [0].row)].country;
				SimulateScore (4, false);
			}
		}
		// The remaining six ties contain no group A side and are always random.
		if (UnityEngine.Random.Range (0, 2) == 0) {
			Singleton<worldCupData>.Instance.octavosWinners [1] = Singleton<worldCupData>.Instance.countries [2].row [calculateFirst (Singleton<worldCupData>.Instance.countries [2].row)].country;
			SimulateScore (2, true);
		} else {
			Singleton<worldCupData>.Instance.octavosWinners [1] = Singleton<worldCupData>.Instance.countries [3].row [calculateSecond (Singleton<worldCupData>.Instance.countries [3].row)].country;
			SimulateScore (2, false);
		}
		if (UnityEngine.Random.Range (0, 2) == 0) {
			Singleton<worldCupData>.Instance.octavosWinners [3] = Singleton<worldCupData>.Instance.countries [3].row [calculateFirst (Singleton<worldCupData>.Instance.countries [3].row)].country;
			SimulateScore (6, true);
		} else {
			Singleton<worldCupData>.Instance.octavosWinners [3] = Singleton<worldCupData>.Instance.countries [2].row [calculateSecond (Singleton<worldCupData>.Instance.countries [2].row)].country;
			SimulateScore (6, false);
		}
		if (UnityEngine.Random.Range (0, 2) == 0) {
			Singleton<worldCupData>.Instance.octavosWinners [4] = Singleton<worldCupData>.Instance.countries [4].row [calculateFirst (Singleton<worldCupData>.Instance.countries [4].row)].country;
			SimulateScore (8, true);
		} else {
			Singleton<worldCupData>.Instance.octavosWinners [4] = Singleton<worldCupData>.Instance.countries [5].row [calculateSecond (Singleton<worldCupData>.Instance.countries [5].row)].country;
			SimulateScore (8, false);
		}
		if (UnityEngine.Random.Range (0, 2) == 0) {
			Singleton<worldCupData>.Instance.octavosWinners [5] = Singleton<worldCupData>.Instance.countries [6].row [calculateFirst (Singleton<worldCupData>.Instance.countries [6].row)].country;
			SimulateScore (10, true);
		} else {
			Singleton<worldCupData>.Instance.octavosWinners [5] = Singleton<worldCupData>.Instance.countries [7].row [calculateSecond (Singleton<worldCupData>.Instance.countries [7].row)].country;
			SimulateScore (10, false);
		}
		if (UnityEngine.Random.Range (0, 2) == 0) {
			Singleton<worldCupData>.Instance.octavosWinners [6] = Singleton<worldCupData>.Instance.countries [5].row [calculateFirst (Singleton<worldCupData>.Instance.countries [5].row)].country;
			SimulateScore (12, true);
		} else {
			Singleton<worldCupData>.Instance.octavosWinners [6] = Singleton<worldCupData>.Instance.countries [4].row [calculateSecond (Singleton<worldCupData>.Instance.countries [4].row)].country;
			SimulateScore (12, false);
		}
		if (UnityEngine.Random.Range (0, 2) == 0) {
			Singleton<worldCupData>.Instance.octavosWinners [7] = Singleton<worldCupData>.Instance.countries [7].row [calculateFirst (Singleton<worldCupData>.Instance.countries [7].row)].country;
			SimulateScore (14, true);
		} else {
			Singleton<worldCupData>.Instance.octavosWinners [7] = Singleton<worldCupData>.Instance.countries [6].row [calculateSecond (Singleton<worldCupData>.Instance.countries [6].row)].country;
			SimulateScore (14, false);
		}
	}

	/// <summary>
	/// Pairs round-of-16 winners in order (0 v 1, 2 v 3, 4 v 5, 6 v 7) into cuartosWinners[0..3],
	/// with scores at goals 16..23. Group A feeds only ties 0 and 2, so the player can only be
	/// octavosWinners[0] or [2]. When found, the player advances with its LastPlayerScore.
	/// </summary>
	void simulateCuartos() {
		Debug.Log ("simulate cuartos");
		if (Singleton<worldCupData>.Instance.octavosWinners [0] == Singleton<worldCupData>.Instance.countries [0].row [0].country) {
			Singleton<worldCupData>.Instance.cuartosWinners [0] = Singleton<worldCupData>.Instance.octavosWinners [0];
			UpdatePlayerGoals(16, true);
			if (UnityEngine.Random.Range (0, 2) == 0) {
				Singleton<worldCupData>.Instance.cuartosWinners [1] = Singleton<worldCupData>.Instance.octavosWinners [2];
				SimulateScore(18, true);
			} else {
				Singleton<worldCupData>.Instance.cuartosWinners [1] = Singleton<worldCupData>.Instance.octavosWinners [3];
				SimulateScore(18, false);
			}
		} else if (Singleton<worldCupData>.Instance.octavosWinners [2] == Singleton<worldCupData>.Instance.countries [0].row [0].country) {
			Singleton<worldCupData>.Instance.cuartosWinners [1] = Singleton<worldCupData>.Instance.octavosWinners [2];
			UpdatePlayerGoals(18, true);
			if (UnityEngine.Random.Range (0, 2) == 0) {
				Singleton<worldCupData>.Instance.cuartosWinners [0] = Singleton<worldCupData>.Instance.octavosWinners [0];
				SimulateScore(16, true);
			} else {
				Singleton<worldCupData>.Instance.cuartosWinners [0] = Singleton<worldCupData>.Instance.octavosWinners [1];
				SimulateScore(16, false);
			}
		} else {
			if (UnityEngine.Random.Range (0, 2) == 0) {
				Singleton<worldCupData>.Instance.cuartosWinners [0] = Singleton<worldCupData>.Instance.octavosWinners [0];
				SimulateScore(16, true);
			} else {
				Singleton<worldCupData>.Instance.cuartosWinners [0] = Singleton<worldCupData>.Instance.octavosWinners [1];
				SimulateScore(16, false);
			}

			if (UnityEngine.Random.Range (0, 2) == 0) {
				Singleton<worldCupData>.Instance.cuartosWinners [1] = Singleton<worldCupData>.Instance.octavosWinners [2];
				SimulateScore(18, true);
			} else {
				Singleton<worldCupData>.Instance.cuartosWinners [1] = Singleton<worldCupData>.Instance.octavosWinners [3];
				SimulateScore(18, false);
			}
		}

		// The lower half of the bracket never contains the player and is always random.
		if (UnityEngine.Random.Range (0, 2) == 0) {
			Singleton<worldCupData>.Instance.cuartosWinners [2] = Singleton<worldCupData>.Instance.octavosWinners [4];
			SimulateScore(20, true);
		} else {
			Singleton<worldCupData>.Instance.cuartosWinners [2] = Singleton<worldCupData>.Instance.octavosWinners [5];
			SimulateScore(20, false);
		}
		if (UnityEngine.Random.Range (0, 2) == 0) {
			Singleton<worldCupData>.Instance.cuartosWinners [3] = Singleton<worldCupData>.Instance.octavosWinners [6];
			SimulateScore(22, true);
		} else {
			Singleton<worldCupData>.Instance.cuartosWinners [3] = Singleton<worldCupData>.Instance.octavosWinners [7];
			SimulateScore(22, false);
		}
	}

	/// <summary>
	/// Copies the player's real result into one tie's two slots. LastPlayerScore[0] vs [1] are the
	/// goals and [2] vs [3] the penalties, which are copied only when the goals are level. local
	/// true puts index 0 at position and false puts it at position+1. Example: (4, false) with
	/// {1,1,4,3} sets goals[5]=1, goals[4]=1, goalsPenaltys[5]=4 and goalsPenaltys[4]=3.
	/// </summary>
	void UpdatePlayerGoals(int position, bool local) {
		int i = 0;
		int j = 1;

		if (!local) {
			i = 1;
			j = 0;
		}

		if (Singleton<worldCupData>.Instance.LastPlayerScore [0] == Singleton<worldCupData>.Instance.LastPlayerScore [1]) {
			Singleton<worldCupData>.Instance.goalsPenaltys [position + i] = Singleton<worldCupData>.Instance.LastPlayerScore [2];
			Singleton<worldCupData>.Instance.goalsPenaltys [position + j] = Singleton<worldCupData>.Instance.LastPlayerScore [3];
		}

		Singleton<worldCupData>.Instance.goals [position + i] = Singleton<worldCupData>.Instance.LastPlayerScore [0];
		Singleton<worldCupData>.Instance.goals [position + j] = Singleton<worldCupData>.Instance.LastPlayerScore [1];
	}

	/// <summary>
	/// Invents a result for a computer tie and gives the winner's goals to the home slot when local
	/// is true, otherwise to position+1. t1 is 0..5 and t2 is drawn below it, so the winner leads,
	/// except when t1 is 0. Integer Random.Range(0, 0) returns 0, which gives 0–0 and a shootout
	/// won by exactly two, from 3–1 up to 6–4.
	/// </summary>
	void SimulateScore(int position, bool local) {
		int t1, t2, p1, p2;
		int i = 0;
		int j = 1;

		if (!local) {
			i = 1;
			j = 0;
		}

		t1 = UnityEngine.Random.Range (0, 6);
		// Example: t1 = 3 gives t2 in {0, 1, 2}, so the score is 3–0, 3–1 or 3–2.
		t2 = UnityEngine.Random.Range (0, t1);
		if (t1 == t2) {
			p1 = UnityEngine.Random.Range (3, 7);
			p2 = p1 - 2;
			Singleton<worldCupData>.Instance.goalsPenaltys [position + i] = p1;
			Singleton<worldCupData>.Instance.goalsPenaltys [position + j] = p2;
		}
		Singleton<worldCupData>.Instance.goals [position + i] = t1;
		Singleton<worldCupData>.Instance.goals [position + j] = t2;
	}

	/// <summary>
	/// The semis pair quarter winners 0 v 1 (goals 24, 25) and 2 v 3 (goals 26, 27). The player can
	/// only be cuartosWinners[0] or [1], so when either of the first two branches matches, only the
	/// other semi is random.
	/// </summary>
	void simulateSemifinal() {
		Debug.Log ("simulate semifinal");
		if (Singleton<worldCupData>.Instance.cuartosWinners [0] == Singleton<worldCupData>.Instance.countries [0].row [0].country) {
			Singleton<worldCupData>.Instance.semifinalWinners [0] = Singleton<worldCupData>.Instance.cuartosWinners [0];
			UpdatePlayerGoals(24, true);
			if (UnityEngine.Random.Range (0, 2) == 0) {
				Singleton<worldCupData>.Instance.semifinalWinners [1] = Singleton<worldCupData>.Instance.cuartosWinners [2];
				SimulateScore(26, true);
			} else {
				Singleton<worldCupData>.Instance.semifinalWinners [1] = Singleton<worldCupData>.Instance.cuartosWinners [3];
				SimulateScore(26, false);
			}
		} else if (Singleton<worldCupData>.Instance.cuartosWinners [1] == Singleton<worldCupData>.Instance.countries [0].row [0].country) {
			Singleton<worldCupData>.Instance.semifinalWinners [0] = Singleton<worldCupData>.Instance.cuartosWinners [1];
			UpdatePlayerGoals(24, false);
			if (UnityEngine.Random.Range (0, 2) == 0) {
				Singleton<worldCupData>.Instance.semifinalWinners [1] = Singleton<worldCupData>.Instance.cuartosWinners [2];
				SimulateScore(26, true);
			} else {
				Singleton<worldCupData>.Instance.semifinalWinners [1] = Singleton<worldCupData>.Instance.cuartosWinners [3];
				SimulateScore(26, false);
			}
		} else {
			if (UnityEngine.Random.Range (0, 2) == 0) {
				Singleton<worldCupData>.Instance.semifinalWinners [0] = Singleton<worldCupData>.Instance.cuartosWinners [0];
				SimulateScore(24, true);
			} else {
				Singleton<worldCupData>.Instance.semifinalWinners [0] = Singleton<worldCupData>.Instance.cuartosWinners [1];
				SimulateScore(24, false);
			}

			if (UnityEngine.Random.Range (0, 2) == 0) {
				Singleton<worldCupData>.Instance.semifinalWinners [1] = Singleton<worldCupData>.Instance.cuartosWinners [2];
				SimulateScore(26, true);
			} else {
				Singleton<worldCupData>.Instance.semifinalWinners [1] = Singleton<worldCupData>.Instance.cuartosWinners [3];
				SimulateScore(26, false);
			}
		}
	}

	/// <summary>
	/// Plays a random clip of the player's country and waits that clip's length in scaled time. It
	/// then plays a random youWinClips entry.
	/// </summary>
	IEnumerator YouWinVoice() {
		AudioClip clip = Singleton<worldCupData>.Instance.countries[0].row[0].country.audios [UnityEngine.Random.Range (0, Singleton<worldCupData>.Instance.countries[0].row[0].country.audios.Length)];
		Singleton<UISoundManager>.Instance.PlaySoundClip (clip);
		yield return new WaitForSeconds (clip.length);
		clip = youWinClips[Random.Range (0, youWinClips.Length)];
		Singleton<UISoundManager>.Instance.PlaySoundClip( clip );
	}

	/// <summary>
	/// Starts the voice chain for the current stage. Before the second or third group match it
	/// waits 1.5 s of real time and names lastWinner. In the round of 16 it goes to the next-match
	/// call after 3 s. From the quarters on it first names the beaten opponent. Each chain ends in
	/// WaitAndSayNextMatch.
	/// </summary>
	public IEnumerator OnGroupVoice() {
		if (Singleton<worldCupData>.Instance.countries[0].row [0].instancia == worldCupData.cupState.segundoPartido || Singleton<worldCupData>.Instance.countries[0].row [0].instancia == worldCupData.cupState.tercerPartido) {
			yield return new WaitForSecondsRealtime (1.5f);
			StartCoroutine (WonTheLastMatch());
		}

		if (Singleton<worldCupData>.Instance.countries[0].row [0].instancia == worldCupData.cupState.octavos) {
			StartCoroutine (WaitAndSayNextMatch(3));
		}

		if (Singleton<worldCupData>.Instance.countries[0].row [0].instancia == worldCupData.cupState.cuartos) {
			StartCoroutine (IsEliminatedVoiceCuartos(2));
		}

		if (Singleton<worldCupData>.Instance.countries[0].row [0].instancia == worldCupData.cupState.semifinal) {
			StartCoroutine( IsEliminatedVoiceCuartos(2) );
		}

		if (Singleton<worldCupData>.Instance.countries[0].row [0].instancia == worldCupData.cupState.final) {
			StartCoroutine( IsEliminatedVoiceCuartos(2) );
		}
	}

	/// <summary>
	/// Names lastWinner with audios[0] or [1], so that array needs at least two clips, then plays a
	/// random WonTheLastMatchClips entry. Each wait uses real time, so the chain keeps running
	/// while scaled time is frozen. A null lastWinner skips straight to the next-match call.
	/// </summary>
	IEnumerator WonTheLastMatch() {
		if (Singleton<worldCupData>.Instance.lastWinner != null) {
			AudioClip won = Singleton<worldCupData>.Instance.lastWinner.audios [UnityEngine.Random.Range (0, 2)];
			Singleton<UISoundManager>.Instance.PlaySoundClip (won);
			yield return new WaitForSecondsRealtime (won.length);
			AudioClip wonD = WonTheLastMatchClips [UnityEngine.Random.Range (0, WonTheLastMatchClips.Length)];
			Singleton<UISoundManager>.Instance.PlaySoundClip (wonD);
			yield return new WaitForSecondsRealtime (wonD.length);
		}
		StartCoroutine (WaitAndSayNextMatch(0));
	}

	/// <summary>
	/// Used for the quarter-final, semi-final and final stages alike. It waits, names awayLastMatch
	/// with its audios[0] or [1], then plays isEliminatedClips[0] or [1], so both arrays need at
	/// least two entries.
	/// </summary>
	IEnumerator IsEliminatedVoiceCuartos(float seconds) {
		yield return new WaitForSecondsRealtime (seconds);
		if (awayLastMatch != null) {
			AudioClip country = awayLastMatch.audios [UnityEngine.Random.Range (0, 2)];
			Singleton<UISoundManager>.Instance.PlaySoundClip (country);
			yield return new WaitForSecondsRealtime (country.length);
			AudioClip isElim = isEliminatedClips [UnityEngine.Random.Range (0, 2)];
			Singleton<UISoundManager>.Instance.PlaySoundClip (isElim);
			yield return new WaitForSecondsRealtime (isElim.length);
		}
		
		StartCoroutine (WaitAndSayNextMatch(0));
	}

	/// <summary>
	/// Re-skins the home model as side 0 with matchData's current jersey, goalkeeper jersey,
	/// Snickers and Accessory. The two lockerData setters run before the skinner reads those
	/// values. The jersey handlers call this after each change so the model shows the new kit.
	/// </summary>
	void updatePlayer() {
		lockerData.SetSnicker();
		lockerData.SetAccessory();
		ModelHome.gameObject.SetActive(true);
		ModelHome.GetComponentInChildren<skinner>().InitialTeamSelect(0, Singleton<matchData>.Instance.homeTeam.camiseta, Singleton<matchData>.Instance.homeTeam.camisetaArquero, Singleton<matchData>.Instance.Snickers, Singleton<matchData>.Instance.Accessory);
	}

	/// <summary>
	/// Scene entry. It restarts the cup when no tournament data exists or when the last exit left
	/// Lose set without RealLose, as Leave does. When data exists, it advances the simulation to
	/// the stored stage and sets the next opponent. Order matters here: awayTeam still holds the
	/// last opponent when the stage branches copy it into awayLastMatch, and updateGroup needs the
	/// simulated winners before it draws the bracket.
	/// </summary>
	void Start() {
		LetraWins.RenderText = "W";
		LetraLoose.RenderText = "L";
		LetraDraws.RenderText = "D";
		LetraPts.RenderText = "PTS";
		botonPlay.SetActive(false);

		// Taken before any tween runs, so it is the resting x for both prev and next animations.
		gameObjectsForAnimationInitialPos = gameObjectsForAnimation.transform.position.x;

		Singleton<matchData>.Instance.gameMode = matchData.GameMode.intCup;
		isWinRunning = false;
		inWinInstance = false;
		IntroContainer.gameObject.SetActive(false);

		isIntroRunning = false;
		EventManager.TriggerEvent("OnMenu", EventManager.Instance.GetEventData());

		// Short-circuit evaluation lets the null checks guard the index reads that follow them. A
		// fresh cup is built around the current home country.
		if (Singleton<worldCupData>.Instance.countries == null || Singleton<worldCupData>.Instance.countries[0] == null || Singleton<worldCupData>.Instance.countries[0].row [0] == null || (Singleton<worldCupData>.Instance.Lose && !Singleton<worldCupData>.Instance.RealLose) ) {

			countriesMan.initializeCountriesWorldCup (Singleton<matchData>.Instance.homeTeam.country);

			// Pause stays off for the intro. EndIntro turns it back on when the fade completes
			// after IntroWaitDuration + IntroDuration seconds, 1 + 2 by default.
			pauseManager.canPause = false;
			Singleton<worldCupData>.Instance.Lose = false;
			IntroContainer.gameObject.SetActive(true);
			IntroContainer.DOFade(0.0f, IntroDuration).SetDelay(IntroWaitDuration).OnComplete(EndIntro);
			isIntroRunning = true;
			IntroBandera.material.mainTexture = Singleton<matchData>.Instance.homeTeam.country.bandera;
			IntroText.text = Singleton<matchData>.Instance.homeTeam.country.shortName;
			StartCoroutine (WaitAndPlayIntroSound());
			updateGroup();
		}

		// This block is independent of the one above, so a cup initialized there is processed here
		// too when countries is populated.
		if (Singleton<worldCupData>.Instance.countries != null && Singleton<worldCupData>.Instance.countries[0] != null && Singleton<worldCupData>.Instance.countries[0].row [0] != null) {
			Singleton<matchData>.Instance.homeTeam.country = Singleton<worldCupData>.Instance.countries [0].row [0].country;
			NextMatchBandera1.material.mainTexture = Singleton<matchData>.Instance.homeTeam.country.bandera;
			NextMatchCountry1.RenderText = Singleton<matchData>.Instance.homeTeam.country.shortName;
			// Skipped when returning from the formation screen. The stage's computer matches are
			// then not simulated again, and awayTeam keeps the opponent already chosen. The flag
			// is cleared near the end of Start.
			if (!Singleton<matchData>.Instance.CommingFromFormationsWorldCup) {
				// Group schedule with row 0 as the player: round 1 is rows 0–1 and 2–3, round 2 is
				// 0–2 and 1–3, round 3 is 0–3 and 1–2. The second- and third-match branches
				// simulate the rest of the round just finished in every group, apart from the
				// player's own match, then name the next opponent.
				if (Singleton<worldCupData>.Instance.countries [0].row [0].instancia == worldCupData.cupState.grupos) {
					Singleton<matchData>.Instance.awayTeam.country = Singleton<worldCupData>.Instance.countries [0].row [1].country;
				} else if (Singleton<worldCupData>.Instance.countries [0].row [0].instancia == worldCupData.cupState.segundoPartido) {
					Singleton<worldCupData>.Instance.simulatePartido (Singleton<worldCupData>.Instance.countries [0].row [2],
						Singleton<worldCupData>.Instance.countries [0].row [3]);
					for (int i = 1; i < Singleton<worldCupData>.Instance.countries.Length; i++) {
						Singleton<worldCupData>.Instance.simulatePartido (Singleton<worldCupData>.Instance.countries [i].row [0],
							Singleton<worldCupData>.Instance.countries [i].row [1]);
						Singleton<worldCupData>.Instance.simulatePartido (Singleton<worldCupData>.Instance.countries [i].row [2],
							Singleton<worldCupData>.Instance.countries [i].row [3]);
					}
					Singleton<matchData>.Instance.awayTeam.country = Singleton<worldCupData>.Instance.countries [0].row [2].country;
				} else if (Singleton<worldCupData>.Instance.countries [0].row [0].instancia == worldCupData.cupState.tercerPartido) {
					Singleton<worldCupData>.Instance.simulatePartido (Singleton<worldCupData>.Instance.countries [0].row [1],
						Singleton<worldCupData>.Instance.countries [0].row [3]);
					for (int i = 1; i < Singleton<worldCupData>.Instance.countries.Length; i++) {
						Singleton<worldCupData>.Instance.simulatePartido (Singleton<worldCupData>.Instance.countries [i].row [0],
							Singleton<worldCupData>.Instance.countries [i].row [2]);
						Singleton<worldCupData>.Instance.simulatePartido (Singleton<worldCupData>.Instance.countries [i].row [1],
							Singleton<worldCupData>.Instance.countries [i].row [3]);
					}
					Singleton<matchData>.Instance.awayTeam.country = Singleton<worldCupData>.Instance.countries [0].row [3].country;
				} else if (Singleton<worldCupData>.Instance.countries [0].row [0].instancia == worldCupData.cupState.octavos) {
					// The third round is simulated for groups B to H (rows 0–3 and 1–2) before the
					// standings are read for the bracket.
					for (int i = 1; i < Singleton<worldCupData>.Instance.countries.Length; i++) {
						Singleton<worldCupData>.Instance.simulatePartido (Singleton<worldCupData>.Instance.countries [i].row [0],
							Singleton<worldCupData>.Instance.countries [i].row [3]);
						Singleton<worldCupData>.Instance.simulatePartido (Singleton<worldCupData>.Instance.countries [i].row [1],
							Singleton<worldCupData>.Instance.countries [i].row [2]);
					}

					// The opponent follows the pairings A1–B2 and B1–A2. Group A's winner meets
					// B's runner-up, and A's runner-up meets B's winner.
					if (calculateFirst(Singleton<worldCupData>.Instance.countries[0].row) == 0) {
						int indice = calculateSecond (Singleton<worldCupData>.Instance.countries [1].row);
						Singleton<matchData>.Instance.awayTeam.country = Singleton<worldCupData>.Instance.countries [1].row [indice].country;
					} else if (calculateSecond(Singleton<worldCupData>.Instance.countries[0].row) == 0) {
						int indice = calculateFirst (Singleton<worldCupData>.Instance.countries [1].row);
						Singleton<matchData>.Instance.awayTeam.country = Singleton<worldCupData>.Instance.countries [1].row [indice].country;
					}
				} else if (Singleton<worldCupData>.Instance.countries [0].row [0].instancia == worldCupData.cupState.cuartos) {
					// The quarter stage means the round of 16 is over. This fills it, then takes
					// the opponent from the neighbouring tie: octavosWinners[1] for tie 0, or [3]
					// for tie 2.
					simulateOctavos();


					// Must run before awayTeam is reassigned below, otherwise the elimination
					// voice would name the new opponent.
					awayLastMatch = Singleton<matchData>.Instance.awayTeam.country;

					if (Singleton<worldCupData>.Instance.countries [0].row [0].country == Singleton<worldCupData>.Instance.octavosWinners [0]) {
						Singleton<matchData>.Instance.awayTeam.country = Singleton<worldCupData>.Instance.octavosWinners [1];

					} else if (Singleton<worldCupData>.Instance.countries [0].row [0].country == Singleton<worldCupData>.Instance.octavosWinners [2]) {
						Singleton<matchData>.Instance.awayTeam.country = Singleton<worldCupData>.Instance.octavosWinners [3];

					} 

				} else if (Singleton<worldCupData>.Instance.countries [0].row [0].instancia == worldCupData.cupState.semifinal) {
					// The opponent is the other winner of the same quarter pair, cuartosWinners 0
					// vs 1.
					simulateCuartos();
				
					awayLastMatch = Singleton<matchData>.Instance.awayTeam.country;

					if (Singleton<worldCupData>.Instance.countries [0].row [0].country == Singleton<worldCupData>.Instance.cuartosWinners [0]) {
						Singleton<matchData>.Instance.awayTeam.country = Singleton<worldCupData>.Instance.cuartosWinners [1];

					} else if (Singleton<worldCupData>.Instance.countries [0].row [0].country == Singleton<worldCupData>.Instance.cuartosWinners [1]) {
						Singleton<matchData>.Instance.awayTeam.country = Singleton<worldCupData>.Instance.cuartosWinners [0];

					} 

				} else if (Singleton<worldCupData>.Instance.countries [0].row [0].instancia == worldCupData.cupState.final) {

					// The final pits semifinalWinners[0] against [1], and the player is one of
					// them.
					simulateSemifinal();

					awayLastMatch = Singleton<matchData>.Instance.awayTeam.country;

					if (Singleton<worldCupData>.Instance.countries [0].row [0].country == Singleton<worldCupData>.Instance.semifinalWinners [0]) {
						Singleton<matchData>.Instance.awayTeam.country = Singleton<worldCupData>.Instance.semifinalWinners [1];

					} else if (Singleton<worldCupData>.Instance.countries [0].row [0].country == Singleton<worldCupData>.Instance.semifinalWinners [1]) {
						Singleton<matchData>.Instance.awayTeam.country = Singleton<worldCupData>.Instance.semifinalWinners [0];

					} 

				}
			}
			// Cup won. isIntroRunning doubles as the input lock for the win overlay, which Update
			// dismisses on Select.
			if (Singleton<worldCupData>.Instance.countries [0].row [0].instancia == worldCupData.cupState.end) {
				isWinRunning = true;
				isIntroRunning = true;
				inWinInstance = true;
				WinContainer.gameObject.SetActive(true);
				pauseManager.canPause = false;

				awayLastMatch = Singleton<matchData>.Instance.awayTeam.country;

				StartCoroutine (YouWinVoice());

				WinBandera.texture = Singleton<matchData>.Instance.homeTeam.country.bandera;
				WinText.text = Singleton<matchData>.Instance.homeTeam.country.shortName;
			} 
			// Only the second and third group matches and the knockout stages start a voice chain
			// here. The grupos and end stages get none.
			if (Singleton<worldCupData>.Instance.countries [0].row [0].instancia == worldCupData.cupState.segundoPartido || Singleton<worldCupData>.Instance.countries [0].row [0].instancia == worldCupData.cupState.tercerPartido) {
				EventManager.TriggerEvent("groupStage", EventManager.Instance.GetEventData());
				StartCoroutine (OnGroupVoice());
			} else if (Singleton<worldCupData>.Instance.countries [0].row [0].instancia == worldCupData.cupState.cuartos || Singleton<worldCupData>.Instance.countries [0].row [0].instancia == worldCupData.cupState.octavos
			           || Singleton<worldCupData>.Instance.countries [0].row [0].instancia == worldCupData.cupState.semifinal || Singleton<worldCupData>.Instance.countries [0].row [0].instancia == worldCupData.cupState.final) {
				EventManager.TriggerEvent("playOffDraw", EventManager.Instance.GetEventData());
				StartCoroutine (OnGroupVoice());
			}
			// Filled after the stage branches, so the display shows the opponent just chosen.
			NextMatchBandera2.material.mainTexture = Singleton<matchData>.Instance.awayTeam.country.bandera;
			NextMatchCountry2.RenderText = Singleton<matchData>.Instance.awayTeam.country.shortName;
			NextMatchSeparator.RenderText = "-";
			// Resets the view to group A, the player's group, before rebuilding it.
			selectedGroup = 0;
			updateGroup();
		}

		// Cleared so the next entry from elsewhere simulates its stage normally.
		Singleton<matchData>.Instance.CommingFromFormationsWorldCup = false;

		updatePlayer();
		ModelAway.gameObject.SetActive(true);
		// The away model is skinned as side 1 with 0 for both Snickers and Accessory.
		ModelAway.GetComponentInChildren<skinner>().InitialTeamSelect(1, Singleton<matchData>.Instance.awayTeam.camiseta, Singleton<matchData>.Instance.awayTeam.camisetaArquero, 0, 0);
		// After a real loss there is no next match, so the opponent model, the next-match display
		// and the accept buttons are hidden.
		if (Singleton<worldCupData>.Instance.RealLose) {
			ModelAway.gameObject.SetActive(false);
			NextMatchBandera2.gameObject.SetActive(false);
			NextMatchCountry2.gameObject.SetActive(false);
			NextMatchSeparator.gameObject.SetActive(false);
			for(int i=0; i<acceptInfoButtons.Length; i++) {
				acceptInfoButtons[i].SetActive(false);
			}
			NextMathText.SetActive(false);
		}

		// Play starts highlighted and groups inactive. Update's left and right input moves the
		// highlight between them.
		ButtonPlayer.highlight();
		ButtonGroups.active();

		UpdateScores();
	}

	/// <summary>
	/// -1 marks an empty slot. Example: goals[i]=0 with goalsPenaltys[i]=5 shows 0(5), goals[i]=2
	/// with penalties -1 shows 2, and goals -1 shows nothing.
	/// </summary>
	void UpdateScores() {
		for(int i = 0; i < 32; i++) {
			if(Singleton<worldCupData>.Instance.goals[i] != -1) {
				scoreText[i].text = Singleton<worldCupData>.Instance.goals[i].ToString();
				if(Singleton<worldCupData>.Instance.goalsPenaltys[i] != -1) {
					scoreText[i].text = scoreText[i].text + "(" + Singleton<worldCupData>.Instance.goalsPenaltys[i].ToString() + ")";
				}
			} else {
				scoreText[i].text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Called by the intro fade's OnComplete. If the win overlay is showing, isIntroRunning stays
	/// set so input remains locked until EndWin.
	/// </summary>
	void EndIntro () {
		pauseManager.canPause = true;
		IntroContainer.gameObject.SetActive(false);
		if (!inWinInstance) {
			isIntroRunning = false;
			EventManager.TriggerEvent("groupStage", EventManager.Instance.GetEventData());
		}
	}

	/// <summary>
	/// Called when the win fade completes. It unlocks input, but inWinInstance stays true, so
	/// Select can no longer start a match.
	/// </summary>
	void EndWin () {
		pauseManager.canPause = true;
		WinContainer.gameObject.SetActive(false);
		isIntroRunning = false;
	}

	/// <summary>
	/// Builds the side panel from the player's stage: the selected group's ranked table during
	/// group play, otherwise the bracket. The knockout part is cumulative, because the later ifs
	/// are not else branches. In the semifinal stage, for example, the round-of-16, quarter and
	/// semi flags are all filled.
	/// </summary>
	void updateGroup() {
		worldCupData.cupState estado = Singleton<worldCupData> .Instance.countries [0].row [0].instancia;
		if (estado == worldCupData.cupState.grupos || estado == worldCupData.cupState.segundoPartido || estado == worldCupData.cupState.tercerPartido) {
			LetraGrupoText.RenderText = LetrasGrupos [selectedGroup];
			GroupsContainer.SetActive (true);
			CupContainer.SetActive (false);

			int first = 0, second = 0, third = 0, fourth = 0;

			Singleton<worldCupData> .Instance.calculate (Singleton<worldCupData>.Instance.countries [selectedGroup].row, out first, out second, out third, out fourth);

			// The indicator marks the player's table slot. It is shown only for group 0, because
			// only that group holds row 0's team.
			if (selectedGroup == 0) {
				indicador.SetActive (true);
				if (first == 0) {
					indicador.transform.position = Groupflags[0].transform.position;
				} else if (second == 0) {
					indicador.transform.position = Groupflags[1].transform.position;
				} else if (third == 0) { 
					indicador.transform.position = Groupflags[2].transform.position;
				} else {
					indicador.transform.position = Groupflags[3].transform.position;
				}
			} else {
				indicador.SetActive (false);
			}

			Groupflags [0].material.mainTexture = Singleton<worldCupData>.Instance.countries [selectedGroup].row [first].country.bandera;
			Groupflags [1].material.mainTexture = Singleton<worldCupData>.Instance.countries [selectedGroup].row [second].country.bandera;
			Groupflags [2].material.mainTexture = Singleton<worldCupData>.Instance.countries [selectedGroup].row [third].country.bandera;
			Groupflags [3].material.mainTexture = Singleton<worldCupData>.Instance.countries [selectedGroup].row [fourth].country.bandera;

			GroupWins [0].text = Singleton<worldCupData>.Instance.countries [selectedGroup].row [first].win.ToString ();
			GroupWins [1].text = Singleton<worldCupData>.Instance.countries [selectedGroup].row [second].win.ToString ();
			GroupWins [2].text = Singleton<worldCupData>.Instance.countries [selectedGroup].row [third].win.ToString ();
			GroupWins [3].text = Singleton<worldCupData>.Instance.countries [selectedGroup].row [fourth].win.ToString ();

			GroupLooses [0].text = Singleton<worldCupData>.Instance.countries [selectedGroup].row [first].looses.ToString ();
			GroupLooses [1].text = Singleton<worldCupData>.Instance.countries [selectedGroup].row [second].looses.ToString ();
			GroupLooses [2].text = Singleton<worldCupData>.Instance.countries [selectedGroup].row [third].looses.ToString ();
			GroupLooses [3].text = Singleton<worldCupData>.Instance.countries [selectedGroup].row [fourth].looses.ToString ();

			GroupDraw [0].text = Singleton<worldCupData>.Instance.countries [selectedGroup].row [first].draw.ToString ();
			GroupDraw [1].text = Singleton<worldCupData>.Instance.countries [selectedGroup].row [second].draw.ToString ();
			GroupDraw [2].text = Singleton<worldCupData>.Instance.countries [selectedGroup].row [third].draw.ToString ();
			GroupDraw [3].text = Singleton<worldCupData>.Instance.countries [selectedGroup].row [fourth].draw.ToString ();

            // Points are computed per data row and then read through the ranking indices. Example:
            // 2 wins and 1 draw give 2*3 + 1 = 7.
            int[] points = new int[Singleton<worldCupData>.Instance.countries[selectedGroup].row.Length];
            for (int i = 0; i < Singleton<worldCupData>.Instance.countries[selectedGroup].row.Length; i++)
            {
                points[i] += Singleton<worldCupData>.Instance.countries[selectedGroup].row[i].win * 3;
                points[i] += Singleton<worldCupData>.Instance.countries[selectedGroup].row[i].draw;
            }

			GroupPoints [0].text = points[first].ToString ();
			GroupPoints [1].text = points[second].ToString ();
			GroupPoints [2].text = points[third].ToString ();
			GroupPoints [3].text = points[fourth].ToString ();
		} else if (estado == worldCupData.cupState.octavos || estado == worldCupData.cupState.cuartos || estado == worldCupData.cupState.semifinal || estado == worldCupData.cupState.final || estado == worldCupData.cupState.end) {
			GroupsContainer.SetActive (false);
			CupContainer.SetActive (true);
			for (int i = 0; i < 16; i++) { // i indice de la bandera en octavos
				int j = i % 4; // j es indice para cada grupo de cuatro grupos
				int k = Mathf.FloorToInt (i / 4); // k es el número del grupo de 4 de 0 a 3
				// For i = 0..15 this gives groups A,B,C,D,B,A,D,C,E,F,G,H,F,E,H,G. Even i takes
				// the group winner and odd i the runner-up, so flags 2n and 2n+1 show tie n of
				// simulateOctavos. Example: i=5 gives j=1, k=1 and l = 1 + 1*(-1) + 0 = 0, so the
				// flag is group A's runner-up.
				int l = j + k % 2 * Convert0toNeg1 ((1 + i) % 2) + Mathf.FloorToInt (k / 2) * 4; // Convert0toNeg1 es para cambiar el signo de los grupos
				// l es el indice pasado el acomodo de los grupos y el indice dentro del grupo
				if (i % 2 == 0) {
					OctavosFlags [i].texture = Singleton<worldCupData>.Instance.countries [l].row [calculateFirst (Singleton<worldCupData>.Instance.countries [l].row)].country.bandera;
				} else {
					OctavosFlags [i].texture = Singleton<worldCupData>.Instance.countries [l].row [calculateSecond (Singleton<worldCupData>.Instance.countries [l].row)].country.bandera;
				}
			}
		} 
		if (estado == worldCupData.cupState.cuartos || estado == worldCupData.cupState.semifinal || estado == worldCupData.cupState.final || estado == worldCupData.cupState.end) {
			GroupsContainer.SetActive (false);
			CupContainer.SetActive (true);
			for (int i = 0; i < 8; i++) {
				// The flags are in octavosWinners order, so quarter flags 2n and 2n+1 are quarter
				// tie n.
				CuartosFlags [i].texture = Singleton<worldCupData>.Instance.octavosWinners [i].bandera;
			}
		} 
		if (estado == worldCupData.cupState.semifinal || estado == worldCupData.cupState.final || estado == worldCupData.cupState.end) {
			GroupsContainer.SetActive (false);
			CupContainer.SetActive (true);
			for (int i = 0; i < 4; i++) {
				SemifinalFlags [i].texture = Singleton<worldCupData>.Instance.cuartosWinners [i].bandera;
			}
		} 
		if (estado == worldCupData.cupState.final || estado == worldCupData.cupState.end) {
			GroupsContainer.SetActive (false);
			CupContainer.SetActive (true);
			for (int i = 0; i < 2; i++) {
				FinalFlags [i].texture = Singleton<worldCupData>.Instance.semifinalWinners [i].bandera;
			}
		} 
		if (estado == worldCupData.cupState.end) {
			GroupsContainer.SetActive (false);
			CupContainer.SetActive (true);
			// In the end stage the champion shown is the player's home country.
			ChampionFlag.texture = Singleton<matchData>.Instance.homeTeam.country.bandera;
		}
	}

	/// <summary>
	/// Maps 0 to -1 and any other value to 1. updateGroup passes (1+i)%2, so even i gives +1 and
	/// odd i gives -1.
	/// </summary>
	int Convert0toNeg1(int v) {
		if (v == 0) {
			return -1;
		} 
		return 1;
	}

	/// <summary>
	/// Wraps from group 0 to group 7 before redrawing and playing the slide animation.
	/// </summary>
	void PrevGroup() {
		selectedGroup--;
		if (selectedGroup < 0) {
			selectedGroup = 7;
		}
		updateGroup();
		animatePrev(gameObjectsForAnimation.transform, 0, gameObjectsForAnimationInitialPos);
	}

	/// <summary>
	/// Wraps from group 7 back to group 0.
	/// </summary>
	void NextGroup() {
		selectedGroup++;
		if (selectedGroup > 7) {
			selectedGroup = 0;
		}
		updateGroup();
		animateNext(gameObjectsForAnimation.transform, 0, gameObjectsForAnimationInitialPos);
	}

	/// <summary>
	/// Steps the jersey index through a cycle that depends on lockerData.CheckJersey for the home
	/// country. The cycles are {0,1} for 0, {0,1,2} for 1, {0,1,3} for 2, and {0,1,2,3} for 3.
	/// Example with 1: down goes 0→1→2→0 and up goes 0→2→1→0. Any other CheckJersey value leaves
	/// the index unchanged at the steps that test it.
	/// </summary>
	void changeCamiseta(bool down) {
		int current = Singleton<matchData>.Instance.homeTeam.camiseta;
		int cantJersey = lockerData.CheckJersey(
			Singleton<matchData>.Instance.homeTeam.country.ID
		);

		if(down) {
			if(current == 0) {
				current = 1;
			} else if(current == 1) {
				if(cantJersey == 0) {
					current = 0;
				} else if(cantJersey == 1) {
					current = 2;
				} else if(cantJersey == 2) {
					current = 3;
				} else if(cantJersey == 3) {
					current = 2;
				}
			} else if(current == 2) {
				if(cantJersey == 0 || cantJersey == 1) {
					current = 0;
				} else if(cantJersey == 2) {
					current = 3;
				} else if(cantJersey == 3) {
					current = 3;
				}
			} else { // ==3
				current = 0;
			}			
		} else {
			if(current == 0) {
				if(cantJersey == 0) {
					current = 1;
				} else if(cantJersey == 1) {
					current = 2;
				} else if(cantJersey == 2) {
					current = 3;
				} else if(cantJersey == 3) {
					current = 3;
				}
			} else if(current == 3) {
				if(cantJersey == 0) {
					current = 1;
				} else if(cantJersey == 1) {
					current = 2;
				} else if(cantJersey == 2) {
					current = 1;
				} else if(cantJersey == 3) {
					current = 2;
				}
			} else if(current == 2) {
				current = 1;
			} else { // 1
				current = 0;
			}
		}
		// The outfield and goalkeeper kits always get the same index.
		Singleton<matchData>.Instance.homeTeam.camiseta = current;
		Singleton<matchData>.Instance.homeTeam.camisetaArquero = current;
	}

	/// <summary>
	/// Four chained x moves relative to InitialPos. With the defaults the panel jerks to -0.3 in
	/// 0.1 s, bounces to +0.1 in 0.15 s, glides back over 0.2 s and finally snaps to InitialPos.
	/// </summary>
	public void animatePrev(Transform objeto, int player, float InitialPos) {
		prevSequence = DOTween.Sequence();
		prevSequence.Append (objeto.DOMoveX (InitialPos + AnimPrevOffset1, AnimPrevDuration1));
		prevSequence.Append (objeto.DOMoveX (InitialPos + AnimPrevOffset2, AnimPrevDuration2));
		prevSequence.Append (objeto.DOMoveX (InitialPos + AnimPrevOffset3, AnimPrevDuration3));
		prevSequence.Append (objeto.DOMoveX (InitialPos + AnimPrevOffset4, AnimPrevDuration4));
	}

	/// <summary>
	/// Mirror of animatePrev: it jerks right to +0.3 first, then bounces to -0.1 before settling.
	/// </summary>
	public void animateNext(Transform objeto, int player, float InitialPos) {
		nextSequence = DOTween.Sequence();
		nextSequence.Append (objeto.DOMoveX (InitialPos + AnimNextOffset1, AnimNextDuration1));
		nextSequence.Append (objeto.DOMoveX (InitialPos + AnimNextOffset2, AnimNextDuration2));
		nextSequence.Append (objeto.DOMoveX (InitialPos + AnimNextOffset3, AnimNextDuration3));
		nextSequence.Append (objeto.DOMoveX (InitialPos + AnimNextOffset4, AnimNextDuration4));
	}

	/// <summary>
	/// Flashes the up arrow black and back to white over 0.5 s in total, as feedback for a jersey
	/// change.
	/// </summary>
	void animateUp() {
		var mySequence = DOTween.Sequence();
		mySequence.Append (upButton.material.DOColor (Color.black, 0.25f));
		mySequence.Append (upButton.material.DOColor (Color.white, 0.25f));
	}

	void animateDown() {
		var mySequence = DOTween.Sequence();
		mySequence.Append (downButton.material.DOColor (Color.black, 0.25f));
		mySequence.Append (downButton.material.DOColor (Color.white, 0.25f));
	}

	/// <summary>
	/// Leaves Lose set without RealLose, so the next Start in this scene begins a fresh cup.
	/// Integer Random.Range(1, 5) passes a value from 1 to 4 to the transition.
	/// </summary>
	public void Leave() {
		Singleton<worldCupData>.Instance.RealLose = false;
		Singleton<worldCupData>.Instance.Lose = true;
		Singleton<transitionVideoManager>.Instance.GoToScene("Main Menu", Random.Range(1,5), null, true);
	}

	/// <summary>
	/// Polls every connected controller each frame. The loop condition stops all input while a
	/// scene transition is playing.
	/// </summary>
	void Update () {
		for (int i = 0; i < controllersMan.connectedCount && !Singleton<transitionVideoManager>.Instance.playing; i++) {
			Player player = ReInput.players.GetPlayer (i);
			// Select works in two steps: the first press selects a highlighted button, and a
			// second press on the selected play button leaves for the next scene.
			if (player.GetButtonDown("Select") && !isIntroRunning) {
				
				// Player 0 joins the home side and players 1–3 are cleared. With more than one
				// controller the flow goes through one-team player selection, otherwise straight
				// to formations.
				if (ButtonPlayer.isSelected() && !inWinInstance && !Singleton<worldCupData>.Instance.RealLose) {
					EventManager.TriggerEvent("UIStart", EventManager.Instance.GetEventData());
					Singleton<matchData>.Instance.playersTeam[0] = matchData.playerTeam.home;
					for(int playerJ = 1; playerJ < 4; playerJ++) {
						Singleton<matchData>.Instance.playersTeam[playerJ] = matchData.playerTeam.none;
					}
					if(controllersMan.connectedCount > 1) {
						Singleton<transitionVideoManager>.Instance.GoToScene("playerSelectOneTeam", Random.Range(1,5), null, true);
					}
					else {
						Singleton<transitionVideoManager>.Instance.GoToScene("Formaciones", Random.Range(1,5), null, true);
					}
				}
				else if (ButtonPlayer.isHighlighted() && !inWinInstance && !Singleton<worldCupData>.Instance.RealLose) {
					if(!inWinInstance)
						botonPlay.SetActive(true);
					EventManager.TriggerEvent("UISelect", EventManager.Instance.GetEventData());
					ButtonPlayer.select();
				} else if (ButtonGroups.isHighlighted()) {
					EventManager.TriggerEvent("UISelect", EventManager.Instance.GetEventData());
					ButtonGroups.select();
				}
			}

			if (!isIntroRunning) {
				// Back with nothing selected opens the leave confirmation. Otherwise it steps back
				// from selected to highlighted.
				if (player.GetButtonDown("Back")) {
					if (!ButtonPlayer.isSelected() && !ButtonGroups.isSelected()) {
						leaveConfirm.gameObject.SetActive(true);
					} else if (ButtonPlayer.isSelected()) {
						botonPlay.SetActive(false);
						ButtonPlayer.highlight();
						EventManager.TriggerEvent("UICancel", EventManager.Instance.GetEventData());
					} else if (ButtonGroups.isSelected()) {
						ButtonGroups.highlight();
						EventManager.TriggerEvent("UICancel", EventManager.Instance.GetEventData());
					}
				} 
				if (player.GetButtonDown("UILeft")) {
					// Left and right act only during group play, since the knockout view has no
					// pages. With groups selected they change the group, otherwise they move the
					// highlight between the two buttons.
					worldCupData.cupState estado = Singleton<worldCupData>.Instance.countries[0].row[0].instancia;
					if (estado == worldCupData.cupState.grupos || estado == worldCupData.cupState.segundoPartido || estado == worldCupData.cupState.tercerPartido) {
						if (ButtonGroups.isSelected()) {

							EventManager.TriggerEvent("UIPrevious", EventManager.Instance.GetEventData());
							PrevGroup();
						} else if (ButtonGroups.isHighlighted()) {
						 	
							EventManager.TriggerEvent("UIPrevious", EventManager.Instance.GetEventData());
							ButtonPlayer.highlight();
							ButtonGroups.active();
						}
					}
				}
				if (player.GetButtonDown("UIRight")) {
					worldCupData.cupState estado = Singleton<worldCupData>.Instance.countries[0].row[0].instancia;
					if (estado == worldCupData.cupState.grupos || estado == worldCupData.cupState.segundoPartido || estado == worldCupData.cupState.tercerPartido) {
						if (ButtonGroups.isSelected()) {

							EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
							NextGroup();
						} else if (ButtonPlayer.isHighlighted()) {

							EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
							ButtonPlayer.active();
							ButtonGroups.highlight();
						}
					}
				}
				// Up steps the jersey backwards through the cycle, and down steps it forwards.
				// Both re-skin the model right away.
				if (player.GetButtonDown("UIUp")) {
					
					changeCamiseta( false );
					animateUp();
					updatePlayer();
					EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
				}
				if (player.GetButtonDown("UIDown")) {
					
					changeCamiseta( true );
					animateDown();
					updatePlayer();
					EventManager.TriggerEvent("UINext", EventManager.Instance.GetEventData());
				}
			} else if (isIntroRunning && isWinRunning) {
				if (player.GetButtonDown("Select")) {
					// Cleared first so further presses during the fade don't start it again.
					isWinRunning = false;
					WinContainer.DOFade (0.0f, IntroDuration).SetDelay (IntroWaitDuration).OnComplete (EndWin);
					WinAnimation.DORewind();
					WinAnimation.DOPlay();
				}
			}
		}
	}

	/// <summary>
	/// Opening voice for a new cup: 1 s of scaled time, the intCupBegins event, 4 s of real time,
	/// then the next-match call.
	/// </summary>
	IEnumerator WaitAndPlayIntroSound() {
		yield return new WaitForSeconds(1);
		EventManager.TriggerEvent("intCupBegins", EventManager.Instance.GetEventData());
		yield return new WaitForSecondsRealtime(4);
		StartCoroutine (WaitAndSayNextMatch(0));
	}

	/// <summary>
	/// Calls the next match. After the given delay it plays voiceNextMatch, then after 1.5 s a
	/// random clip of the home country, after 2 s one of vs1 to vs3 (integer Range(1, 4)), and
	/// after 1.2 s a random clip of the away country. These waits use scaled time and stall while
	/// Time.timeScale is 0.
	/// </summary>
	IEnumerator WaitAndSayNextMatch(float seconds) {
		yield return new WaitForSeconds (seconds);
		Singleton<UISoundManager>.Instance.PlayFx ("voiceNextMatch");
		yield return new WaitForSeconds (1.5f);
			AudioClip homeCountryClip = Singleton<matchData>.Instance.homeTeam.country.audios [UnityEngine.Random.Range (0, Singleton<matchData>.Instance.homeTeam.country.audios.Length)];
			Singleton<UISoundManager>.Instance.PlaySoundClip (homeCountryClip);

			yield return new WaitForSeconds (2);
			Singleton<UISoundManager>.Instance.PlayFx ("vs" + UnityEngine.Random.Range (1, 4));
			yield return new WaitForSeconds (1.2f);

			AudioClip awayCountryClip = Singleton<matchData>.Instance.awayTeam.country.audios [UnityEngine.Random.Range (0, Singleton<matchData>.Instance.awayTeam.country.audios.Length)];
			Singleton<UISoundManager>.Instance.PlaySoundClip (awayCountryClip);
	}
}
