/*
 * Ends a match. Enter records the result for the active game mode (quick match, world cup or world
 * ranking), works out the coin reward, sends an analytics event and schedules showPopUp by name
 * after time seconds. showPopUp fades in either the end menu or, when data asked for a direct
 * rematch or menu exit, the coin screen. ShowCoins starts two coroutines that share tempCoins: one
 * counts the reward into the balance, the other plays coin sounds. The Accept button then calls
 * Continue to reload the scene or End to load nextScreen, and both destroy the managers object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

/// <summary>
/// 
/// Parte del Script que mostrará la pantalla de Fin en pantalla y añadirá los puntos de recompensa
/// en base a los ganados o perdidos. Necesita de un prefab para la recompensa y uno para el final
/// </summary>
public class GameManagerState_End : GameManagerState
{
    private float currentTime;
    /// <summary>
    /// Seconds before showPopUp runs. Enter replaces this with data.FloatData whenever data is
    /// given, so the inspector value only applies when data is null.
    /// </summary>
    public float time = 3f;
    /// <summary>
    /// Overwritten in Enter with the object tagged Managers, which destroy removes when leaving the
    /// scene.
    /// </summary>
    public GameObject managers;
    /// <summary>
    /// Scene that goToScene loads. Each game mode handled in Enter replaces this default.
    /// </summary>
    public string nextScreen = "Splash";
    public float restDelay = 1f;

    /// <summary>
    /// End menu prefab that showPopUp instantiates; OnDestroy clears it.
    /// </summary>
    public GameObject prefabEnd;
    public controllersManager controllersManager;
    public Text debugText;
    public GameObject Canvas;

    public AudioClip[] isEliminatedClips;
    public AudioClip[] winClips;

    // recompensas ganadas
    public int winCoins = 250;
    /// <summary>
    /// A win pays winCoins plus perGoalCoin per goal of margin, a loss pays loseCoins and a plain
    /// draw pays drawCoins; Enter does the calculation.
    /// </summary>
    public int drawCoins = 100;
    public int perGoalCoin = 25;
    public int loseCoins = 25;
    
    public GameObject menuCoinsPrefab;
    /// <summary>
    /// Reward worked out in Enter; getCoins adds it to the saved Coins value.
    /// </summary>
    public int totalCoins;
    /// <summary>
    /// Coins still to count. ShowCoins sets it, getCoins decrements it, and getCoinsSound keeps
    /// playing only while it is above zero.
    /// </summary>
    private int tempCoins;
    /// <summary>
    /// Coin animator that ShowCoins finds inside the coin message; getCoins switches it off when
    /// the count ends.
    /// </summary>
    private Animator animatorMoneditas;

    /// <summary>
    /// Set from data in Enter. When either flag is true, showPopUp skips the end menu and goes
    /// straight to the coin screen.
    /// </summary>
    private bool goToRematchDirectly,goToMenuDirectly;

    public pauseGame pauseManager;

    public GameManagerState_End()
    {
    }

    private IEnumerator RestAllPlayers(float delay)
    {
        yield return new WaitForSeconds(delay);

        for (int i = 0; i < this.game.players.Length; i++)
        {
            for (int j = 0; j < this.game.players[i].Length; j++)
            {
            }
        }
    }

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        // Forces a full garbage collection at the start of the end sequence.
        System.GC.Collect();
        currentTime = time;

        // desactivamos el colliderpausa
        pauseManager.ActivatePause(false);

        // obtenemos las variables que nos indican el temporizador de fin de escena, y si tenemos que ir directamente
        // a una segunda partida o a la pantall de menú principal
        if (data != null)
        {
            // data carries the popup delay and the two direct-exit flags. With null data both
            // flags are cleared and time keeps its inspector value.
            this.time = data.FloatData;
            this.goToRematchDirectly = data.BoolData;
            this.goToMenuDirectly = data.BoolData2;
        }
        else
        {
            goToRematchDirectly = goToMenuDirectly = false;
        }

        // Tutorial matches do not mark matchData as coming from a game.
        if(!SimpleGameManager.Instance.tutorial) Singleton<matchData>.Instance.CommingFromGame = true;
        // tiempo de juego invertido
        int index = 0;
        // Uses the same period index as RunTime. The clock is updated only while GameTime is still
        // under that period's total; otherwise it keeps the last value shown.
        if (!game.IsSecondTime())
        {
            index = 0;
        }
        else if (game.IsSecondTime() && !game.TimeAdd && !game.InFirstAditionalTime && !game.InSecondAditionalTime)
        {
            index = 1;
        }
        else if (game.TimeAdd)
        {
            index = 1;
        }
        else if (game.InFirstAditionalTime)
        {
            index = 2;
        }
        else if (game.InSecondAditionalTime)
        {
            index = 3;
        }
        if (game.GameTime < game.GetRealTotalTime(index))
        {
            game.GetHudManager().SetClock(game.GameTime);
        }

        StartCoroutine(this.RestAllPlayers(this.restDelay));

        //ocultamos marcador
        EventManager.TriggerEvent("endPenalties", EventManager.Instance.GetEventData());
        
        // cogemos el objeto managers para poder destruirlo en la escena de fin.
        this.managers = GameObject.FindGameObjectWithTag("Managers");

        // comienzo de los distitnos modos de juego desde aquí
        
        // modo estándar
        if (Singleton<matchData>.Instance.gameMode == matchData.GameMode.quickMatch)
        {
            // Score[1] is the home side and Score[0] the away side here and below. In quick match,
            // the voice waits 5 seconds instead of 3 when a level match went to penalties, and
            // only that case fires endMatch. Only the three modes handled here schedule showPopUp.
            nextScreen = "Main Menu";
            Invoke("showPopUp", time);
			if(game.Score[0]==game.Score[1] && this.game.GetPenaltiesMgr().AwayTurns>0)
			{
				EventManager.TriggerEvent("endMatch", EventManager.Instance.GetEventData());
				StartCoroutine(YouWinVoice(5f));
			}
			else
			{
				StartCoroutine(YouWinVoice(3f));
			}
        }
        // modo mundial
        else if(Singleton<matchData>.Instance.gameMode == matchData.GameMode.intCup)
        {
            nextScreen = "Main Menu";
            // caso especial, primera partida, que se juega en fase de grupos o segundo y tercer partido que se juegan en grupo 
            // si salimos vencedores ganamos mayor recompensa
            if(Singleton<worldCupData>.Instance.countries[0].row[0].instancia == worldCupData.cupState.grupos ||
                Singleton<worldCupData>.Instance.countries[0].row[0].instancia == worldCupData.cupState.segundoPartido ||
                Singleton<worldCupData>.Instance.countries[0].row[0].instancia == worldCupData.cupState.tercerPartido)
            {
                // Group stage (grupos, segundoPartido or tercerPartido): the home goals are added
                // to the player's country row, its win, draw or loss counter and lastWinner are
                // set, and the away country's record is updated with its goals, Score[0].
                StartCoroutine(YouWinVoice(3f));

                // actualizamos los goles del pais
                Singleton<worldCupData>.Instance.countries[0].row[0].goals += game.Score[1];
                // hemos ganado
                if (game.Score[0]<game.Score[1])
                {
                    Singleton<worldCupData>.Instance.lastWinner = Singleton<matchData>.Instance.homeTeam.country;

                    // actualizamos la puntuación de ese equipo
                    Singleton<worldCupData>.Instance.countries[0].row[0].win++;
                    Singleton<worldCupData>.Instance.setCountryGoals(Singleton<matchData>.Instance.awayTeam.country, 0, 1, 0, game.Score[0]);

                    EventManager.TriggerEvent("endMatch", EventManager.Instance.GetEventData());
                } 
                else if(game.Score[0]==game.Score[1])
                {
                    // actualizamos la puntuación de ese equipo
                    Singleton<worldCupData>.Instance.lastWinner = null;

                    Singleton<worldCupData>.Instance.countries[0].row[0].draw++;
                    Singleton<worldCupData>.Instance.setCountryGoals(Singleton<matchData>.Instance.awayTeam.country, 0, 0, 1, game.Score[0]);

                    EventManager.TriggerEvent("tie", EventManager.Instance.GetEventData());
                }
                else
                {
                    // actualizamos la puntuación de ese equipo
                    Singleton<worldCupData>.Instance.lastWinner = Singleton<matchData>.Instance.awayTeam.country;

                    Singleton<worldCupData>.Instance.countries[0].row[0].looses++;
                    Singleton<worldCupData>.Instance.setCountryGoals(Singleton<matchData>.Instance.awayTeam.country, 1, 0, 0, game.Score[0]);

                    EventManager.TriggerEvent("endMatch", EventManager.Instance.GetEventData());
                }

                // si no hemos ganado en el último juego de cuartos de final
                if (Singleton<worldCupData>.Instance.countries[0].row[0].instancia != worldCupData.cupState.tercerPartido)
                {
                    // Before the third group match, the player simply returns to the cup menu.
                    nextScreen = "WorldCup Menu";
                    Invoke("showPopUp", time);
                }
                else
                {
                    // simulamos el partido de cuartos
                    Singleton<worldCupData>.Instance.simulatePartido(
                        Singleton<worldCupData>.Instance.countries[0].row[1], 
                        Singleton<worldCupData>.Instance.countries[0].row[2]
                        );

                    // calulamos los puntos del grupo
                    int homeGoals, awayGoals, homePoints, awayPoints;
                    // After the third group match, the match between the other two group teams is
                    // simulated and calculate sums up the group. If homeGoals or awayGoals comes
                    // out zero the player goes on; otherwise the cup is marked lost and the
                    // elimination voice is queued.
                    Singleton<worldCupData>.Instance.calculate(Singleton<worldCupData>.Instance.countries[0].row, out homeGoals, out awayGoals, out homePoints, out awayPoints);
                    if (homeGoals == 0 || awayGoals == 0)
                    {
                        nextScreen = "WorldCup Menu";
                        Invoke("showPopUp", time);
                    }
                    else
                    {
                        nextScreen = "WorldCup Menu";
                        Invoke("showPopUp", time);
                        StartCoroutine(playIsEliminated());

                        // HEMOS SIDO ELIMINADOS DEL MUNDIAL
                        Singleton<worldCupData>.Instance.Lose = true;
                        Singleton<worldCupData>.Instance.RealLose = true;
                    }
                }
                // subimos de palier 
                Singleton<worldCupData>.Instance.countries[0].row[0].instancia++;
            }
            // caso normal, partidos de ronda dos de cuartos en adelante
            else
            {
                // si hemos ganado ampliamos el mundial y guardamos un estado en los datos del mudnial para el resumen final
                if (game.Score[0] < game.Score[1])
                {
                    // Knockout win: LastPlayerScore stores home goals, away goals, home penalties
                    // and away penalties in that order, and the stage advances whether or not this
                    // was the final.
                    StartCoroutine(YouWinVoice(3f));
                    
                    EventManager.TriggerEvent("endMatch", EventManager.Instance.GetEventData());

                    Singleton<worldCupData>.Instance.LastPlayerScore[0] = game.Score[1];
                    Singleton<worldCupData>.Instance.LastPlayerScore[1] = game.Score[0];
                    Singleton<worldCupData>.Instance.LastPlayerScore[2] = game.GetPenaltiesMgr().HomeScore;
                    Singleton<worldCupData>.Instance.LastPlayerScore[3] = game.GetPenaltiesMgr().AwayScore;

                    // si ha ganado la final
                    if (Singleton<worldCupData>.Instance.countries[0].row[0].instancia == worldCupData.cupState.final)
                    {
                        // ampliamos el grupo de paises del mudnial
                        Singleton<worldCupData>.Instance.countries[0].row[0].instancia++;
                        nextScreen = "WorldCup Menu";
                        Invoke("showPopUp", time);
                    }
                    else
                    {
                        // subimos de instancia en el mundial
                        Singleton<worldCupData>.Instance.countries[0].row[0].instancia++;
                        nextScreen = "WorldCup Menu";
                        Invoke("showPopUp", time);
                    }
                    
                }
                else if (game.Score[0] >= game.Score[1])
                {
                    // Draw or loss: the same voice and endMatch run. Only a draw won in a shootout
                    // advances and stores the scores; any other result sets Lose and RealLose and
                    // queues the elimination voice.
                    StartCoroutine(YouWinVoice(3f));
                    
                    EventManager.TriggerEvent("endMatch", EventManager.Instance.GetEventData());

                    // hemos empatado, más vale que hayamos metido penaltis, si no hemos perdido
                    if (game.Score[0] == game.Score[1])
                    {
                        // hemos vencido sobre penaltis
                        if (this.game.GetPenaltiesMgr().AwayTurns > 0 && this.game.GetPenaltiesMgr().HomeScore > this.game.GetPenaltiesMgr().AwayScore)
                        {
                            // subimos de palier 
                            Singleton<worldCupData>.Instance.countries[0].row[0].instancia++;

                            // incluimos la recompensa
                            nextScreen = "WorldCup Menu";
                            Invoke("showPopUp", time);

                            Singleton<worldCupData>.Instance.LastPlayerScore[0] = game.Score[1];
                            Singleton<worldCupData>.Instance.LastPlayerScore[1] = game.Score[0];
                            Singleton<worldCupData>.Instance.LastPlayerScore[2] = game.GetPenaltiesMgr().HomeScore;
                            Singleton<worldCupData>.Instance.LastPlayerScore[3] = game.GetPenaltiesMgr().AwayScore; 
                        }
                        else
                        {
                            StartCoroutine(playIsEliminated());
                            nextScreen = "WorldCup Menu";
                            Invoke("showPopUp", time);

                            // HEMOS SIDO ELIMINADOS DEL MUNDIAL
                            Singleton<worldCupData>.Instance.Lose = true;
                            Singleton<worldCupData>.Instance.RealLose = true;
                        }
                    }
                    else
                    {
                        StartCoroutine(playIsEliminated());
                        nextScreen = "WorldCup Menu";
                        // HEMOS SIDO ELIMINADOS DEL MUNDIAL
                        Singleton<worldCupData>.Instance.Lose = true;
                        Singleton<worldCupData>.Instance.RealLose = true;
                        Invoke("showPopUp", time);
                    }
                }
            }
        }
        // modo world ranking
        else if (Singleton<matchData>.Instance.gameMode == matchData.GameMode.wRanking)
        {
			// World ranking: each country gets a win, loss or draw posted. A level score is
			// settled by the shootout when one was taken; without one both countries get a draw.
			EventManager.TriggerEvent("endMatch", EventManager.Instance.GetEventData());
            StartCoroutine(YouWinVoice(3f));

            nextScreen = "Main Menu";

            if (game.Score[0] < game.Score[1])
            {
                Singleton<WorldRankingSingleton>.Instance.PostWin(Singleton<WorldRankingSingleton>.Instance.data.selectedCountryID);
                Singleton<WorldRankingSingleton>.Instance.PostLose(Singleton<WorldRankingSingleton>.Instance.data.awayID);
            }
            else if (game.Score[0] == game.Score[1])
            {
                // hemos empatado, más vale que hayamos metido penaltis, si no hemos perdido
                // penaltis
                if (this.game.GetPenaltiesMgr().AwayTurns > 0 && this.game.GetPenaltiesMgr().HomeScore > this.game.GetPenaltiesMgr().AwayScore)
                {
                    Singleton<WorldRankingSingleton>.Instance.PostWin(Singleton<WorldRankingSingleton>.Instance.data.selectedCountryID);
                    Singleton<WorldRankingSingleton>.Instance.PostLose(Singleton<WorldRankingSingleton>.Instance.data.awayID);
                }
                else if(this.game.GetPenaltiesMgr().AwayTurns > 0 && this.game.GetPenaltiesMgr().HomeScore < this.game.GetPenaltiesMgr().AwayScore)
                {
                    Singleton<WorldRankingSingleton>.Instance.PostLose(Singleton<WorldRankingSingleton>.Instance.data.selectedCountryID);
                    Singleton<WorldRankingSingleton>.Instance.PostWin(Singleton<WorldRankingSingleton>.Instance.data.awayID);
                }
                else
                {
                    Singleton<WorldRankingSingleton>.Instance.PostDraw(Singleton<WorldRankingSingleton>.Instance.data.selectedCountryID);
                    Singleton<WorldRankingSingleton>.Instance.PostDraw(Singleton<WorldRankingSingleton>.Instance.data.awayID);
                }
            }
            else
            {
                Singleton<WorldRankingSingleton>.Instance.PostLose(Singleton<WorldRankingSingleton>.Instance.data.selectedCountryID);
                Singleton<WorldRankingSingleton>.Instance.PostWin(Singleton<WorldRankingSingleton>.Instance.data.awayID);
            }

            // recargamos partidos y métodos
            Singleton<WorldRankingSingleton>.Instance.SimulatePartidos(Singleton<WorldRankingSingleton>.Instance.data.numRonda);
            // SimulatePartidos runs with the round just played before numRonda moves on, and Save
            // persists both before the popup.
            Singleton<WorldRankingSingleton>.Instance.data.numRonda++;

            Singleton<WorldRankingSingleton>.Instance.Save();

            Invoke("showPopUp", time);
        }

        // calculamos ahora el premio que hemos ganado y lo sumamos a nuestra posesión
        if (game.Score[1] > game.Score[0])
        {
            // Win reward: winCoins plus perGoalCoin for each goal of margin. For example, 3-1 with
            // the defaults gives 250 + 2 × 25 = 300. Each outcome also bumps exactly one of the
            // Score_Win, Score_Lose or Score_Draw counters.
            totalCoins = winCoins;
            totalCoins += (game.Score[1] - game.Score[0]) * perGoalCoin;

            // trofeos
            int currentWinScore = Singleton<PrefsContainer>.Instance.GetInt("Score_Win");
            Singleton<PrefsContainer>.Instance.SetInt("Score_Win", currentWinScore + 1, true);

        }
        else if (game.Score[1] < game.Score[0])
        {
            totalCoins = loseCoins;

            // trofeos
            int currentLostScore = Singleton<PrefsContainer>.Instance.GetInt("Score_Lose");
            Singleton<PrefsContainer>.Instance.SetInt("Score_Lose", currentLostScore + 1, true);
        }
        else if (game.Score[1] == game.Score[0])
        {
            // A level score is settled by penalties when a shootout took place. A won shootout
            // pays per goal of penalty margin (4-2 gives 250 + 2 × 25 = 300), a lost one pays
            // loseCoins, and no shootout pays drawCoins.
            if (this.game.GetPenaltiesMgr().AwayTurns > 0 && this.game.GetPenaltiesMgr().HomeScore > this.game.GetPenaltiesMgr().AwayScore)
            {
                totalCoins = winCoins;
                totalCoins += (game.GetPenaltiesMgr().HomeScore - game.GetPenaltiesMgr().AwayScore) * perGoalCoin;
                // trofeos
                int currentWinScore = Singleton<PrefsContainer>.Instance.GetInt("Score_Win");
                Singleton<PrefsContainer>.Instance.SetInt("Score_Win", currentWinScore + 1, true);
            }


            else if (this.game.GetPenaltiesMgr().AwayTurns > 0 && this.game.GetPenaltiesMgr().HomeScore < this.game.GetPenaltiesMgr().AwayScore)
            {
                totalCoins = loseCoins;
                // trofeos
                int currentLostScore = Singleton<PrefsContainer>.Instance.GetInt("Score_Lose");
                Singleton<PrefsContainer>.Instance.SetInt("Score_Lose", currentLostScore + 1, true);
            }
            else
            {
                totalCoins = drawCoins;

                // no tenemos trofeo para empates
                int currentDrawScore = Singleton<PrefsContainer>.Instance.GetInt("Score_Draw");
                Singleton<PrefsContainer>.Instance.SetInt("Score_Draw", currentDrawScore + 1, true);
            }
        }

        // Analytics event with the final score, the elapsed GameTime and each GameStats counter
        // summed over both teams.
        DevToDev.CustomEventParams end_params = new DevToDev.CustomEventParams();
        end_params.AddParam("home goals", game.Score[1]);
        end_params.AddParam("away goals", game.Score[0]);
        end_params.AddParam("time", game.GameTime);

        end_params.AddParam("passes", GameStats.Instance.Passes[0] + GameStats.Instance.Passes[1]);
        end_params.AddParam("centers", GameStats.Instance.Centers[0] + GameStats.Instance.Centers[1]);
        end_params.AddParam("tackles", GameStats.Instance.Tackles[0] + GameStats.Instance.Tackles[1]);
        end_params.AddParam("headers", GameStats.Instance.Headers[0] + GameStats.Instance.Headers[1]);
        end_params.AddParam("corners", GameStats.Instance.Corners[0] + GameStats.Instance.Corners[1]);
        end_params.AddParam("pushes", GameStats.Instance.Pushes[0] + GameStats.Instance.Pushes[1]);
        end_params.AddParam("penaltys", GameStats.Instance.Penaltys[0] + GameStats.Instance.Penaltys[1]);
        end_params.AddParam("jumps", GameStats.Instance.Jumps[0] + GameStats.Instance.Jumps[1]);

        DevToDev.Analytics.CustomEvent("Ended Match", end_params);

    }

    private void CheckPS4Achievements()
    {   

        // Writes the stored Score_Win count to the log.
        Debug.Log("TROPHY DBG WINS: " + Singleton<PrefsContainer>.Instance.GetInt("Score_Win"));
    }

    /// <summary>
    /// After the given seconds, picks a random clip from the winning country's audios: home if
    /// Score[1] is higher, away if Score[0] is higher, and a level score settled by a shootout that
    /// was taken. A plain draw picks nothing, so nothing plays.
    /// </summary>
    private IEnumerator YouWinVoice(float seconds = 3f)
    {
        yield return new WaitForSeconds(seconds);
        AudioClip countryClip = null;
        
        if (game.Score[0] < game.Score[1])
        {
            // Random.Range with int bounds excludes the upper bound, so any index of audios can be
            // picked.
            countryClip = Singleton<matchData>.Instance.homeTeam.country.audios[UnityEngine.Random.Range(0, Singleton<matchData>.Instance.homeTeam.country.audios.Length)];
        }
        else if (game.Score[0] > game.Score[1])
        {
            countryClip = Singleton<matchData>.Instance.awayTeam.country.audios[UnityEngine.Random.Range(0, Singleton<matchData>.Instance.awayTeam.country.audios.Length)];
        }
		//else win penaltis
		else if(this.game.GetPenaltiesMgr().AwayTurns > 0 && this.game.GetPenaltiesMgr().HomeScore > this.game.GetPenaltiesMgr().AwayScore)
		{
		   countryClip = Singleton<matchData>.Instance.homeTeam.country.audios[UnityEngine.Random.Range(0, Singleton<matchData>.Instance.homeTeam.country.audios.Length)];
		}
		// lose penaltis
		else if(this.game.GetPenaltiesMgr().AwayTurns > 0 && this.game.GetPenaltiesMgr().HomeScore < this.game.GetPenaltiesMgr().AwayScore)
		{
			countryClip = Singleton<matchData>.Instance.awayTeam.country.audios[UnityEngine.Random.Range(0, Singleton<matchData>.Instance.awayTeam.country.audios.Length)];
		}

		// Plays the country clip only when one was picked and a UISoundManager exists, then waits
		// for it to finish before a random winClips entry.
		if (countryClip != null && UISoundManager.Instance != null)
        {
            UISoundManager.Instance.PlaySoundClip(countryClip);
            yield return new WaitForSeconds(countryClip.length);

            AudioClip winClip = winClips[UnityEngine.Random.Range(0, winClips.Length)];
            UISoundManager.Instance.PlaySoundClip(winClip);
        }
    }

     /// <summary>
     /// Six seconds in, plays one of the first two audios of the player's country. Range(0, 2)
     /// yields 0 or 1, so that array needs at least two clips. When that clip ends, a random
     /// isEliminatedClips entry plays.
     /// </summary>
     private IEnumerator playIsEliminated()
     {
         yield return new WaitForSeconds(6f);
         AudioClip countryClip = Singleton<worldCupData>.Instance.countries[0].row[0].country.audios[UnityEngine.Random.Range(0, 2)];

         UISoundManager.Instance.PlaySoundClip(countryClip);
         yield return new WaitForSeconds(countryClip.length);
         UISoundManager.Instance.PlaySoundClip(isEliminatedClips[UnityEngine.Random.Range(0, isEliminatedClips.Length)]);

     }

     /// <summary>
     /// Points nextScreen at the cup menu and plays the transition that loads it and destroys the
     /// managers object.
     /// </summary>
     public void GotoWCup()
     {
         nextScreen = "WorldCup Menu";
         Singleton<transitionVideoManager>.Instance.PlayTransition(
         goToScene,
         destroy, null, 5);
     }

     /// <summary>
     /// Enter calls this through Invoke by its name, so renaming it breaks those calls. It sets the
     /// fade to a 1 second stay at speed 3 and builds the end screen inside the fade callback.
     /// </summary>
     public void showPopUp()
     {
         Fade.Instance.StayCounter = 1f;
         Fade.Instance.Speed = 3f;
         Fade.Instance.Activate(()=>{
             Canvas.SetActive(false);
             endGameUI prefabEndMenu = null;

             // Normal path: the end menu gets the controllers and the two coin callbacks. It shows
             // the shootout result if one took place, otherwise fires showResults, and offers a
             // rematch only outside cup and ranking modes.
             if (!goToMenuDirectly && !goToRematchDirectly)
             {
                 prefabEndMenu = Instantiate(prefabEnd).GetComponent<endGameUI>();

                 // aplicamos ese control manager a la web
                 prefabEndMenu.controlMan = this.controllersManager;

                 prefabEndMenu.setCallbacks(CoinsAndContinue, CoinsAndEnd);

                 // si tenemos penaltys los mostramos por pantalla 
                 if(this.game.GetPenaltiesMgr().AwayTurns > 0)
                 {
                     prefabEndMenu.setPenalties(this.game.GetPenaltiesMgr().HomeScore, this.game.GetPenaltiesMgr().AwayScore);
                 }
                 else {
                     EventManager.TriggerEvent("showResults", EventManager.Instance.GetEventData()) ;
                 }

                 // dependiendo de si estamos en modo mundial o no mostramos la opción de segunda partida
                 if (Singleton<matchData>.Instance.gameMode == matchData.GameMode.intCup ||
                     Singleton<matchData>.Instance.gameMode == matchData.GameMode.wRanking
                     )
                 {
                     prefabEndMenu.QuitRematchButton();
                 }
                 else
                 {
                     prefabEndMenu.PutRematchButton();
                 }
             }

             // comprobamos si nos habíamos decidido por ir directamente a una segunda
             // partida o a la pantalla de menú
             if (goToMenuDirectly || goToRematchDirectly)
             {
                 // Direct path: the coin screen opens at once, and Accept leads to Continue for a
                 // rematch or End for the menu. With both flags set, both listeners are added.
                 menumessage temp = ShowCoins();
                 if (goToRematchDirectly) temp.Accept.ButtonAction.AddListener(Continue);
                 if (goToMenuDirectly) temp.Accept.ButtonAction.AddListener(End);
             }

             // Runs in both paths, after the screen has been built.
             Singleton<UISoundManager>.Instance.Initialize();
             EventManager.TriggerEvent("OnMenu", EventManager.Instance.GetEventData()) ;
         }, true);
     }

     public menumessage ShowCoins()
     {
         // Random.Range(1, 3) with int bounds yields 1 or 2, choosing between two voice effect
         // names.
         Singleton<UISoundManager>.Instance.PlayFx("voiceCollectCoins" + UnityEngine.Random.Range(1, 3));

         menumessage messageObject = Instantiate(menuCoinsPrefab).GetComponent<menumessage>();
         messageObject.controllersMan = this.controllersManager;
         // This child path must exist in the coin prefab; getCoins drives the animator found here.
         animatorMoneditas = messageObject.transform.Find("Canvas/Animate/moneditas").GetComponent<Animator>();

         // eliminamos cualquier previo listener que haya en la instanacia del objeto botón
         messageObject.Accept.ButtonAction.RemoveAllListeners();

         // Only Accept is shown and highlighted; Cancel is hidden and inactive.
         messageObject.Accept.gameObject.SetActive(true);
         messageObject.Cancel.gameObject.SetActive(false);

         // seteamos qué botón tendrá la prioridad y el resto no
         messageObject.Accept.highlight();
         messageObject.Cancel.inActive();


         // empezamos a poner el valor de las monedas
         messageObject.setSecondText(totalCoins.ToString());

         // realaizamos la operación en bounce y el conteo animado desde monedas anteriores a monedas ganadas
         tempCoins = totalCoins;
         // tempCoins must be set before both coroutines start, since they read it to decide when
         // to stop.
         StartCoroutine(getCoins(messageObject));
         StartCoroutine(getCoinsSound());
         messageObject.gameObject.SetActive(true);
         return messageObject;
     }

     /// <summary>
     /// The end menu's two callbacks both show the coins first and move on only when Accept is
     /// pressed.
     /// </summary>
     public void CoinsAndContinue()
     {
         menumessage temp = ShowCoins();
         temp.Accept.ButtonAction.AddListener(Continue);

     }

     public void CoinsAndEnd()
     {
         menumessage temp = ShowCoins();
         temp.Accept.ButtonAction.AddListener(End);
     }

     /// <summary>
     /// Waits one real-time second, then fires coinsWin every quarter second while tempCoins is
     /// above zero. Real-time waits are not slowed or stopped by Time.timeScale.
     /// </summary>
     public IEnumerator getCoinsSound()
     {
         yield return new WaitForSecondsRealtime(1f);
         while (tempCoins > 0)
         {
             EventManager.TriggerEvent("coinsWin", EventManager.Instance.GetEventData()) ;
             yield return new WaitForSecondsRealtime(0.25f);
         }
     }

     /// <summary>
     /// Saves the new balance before any animation, so the reward is kept even if the player leaves
     /// mid-count. It then counts down one coin per fixed step, showing coins left and the running
     /// balance. For example, with 1000 saved and 300 won the texts go 299/1001, 298/1002 and so
     /// on, ending at 0/1300.
     /// </summary>
     public IEnumerator getCoins(menumessage menuCoins)
     {
         // guardamos las monedas ya
         int userCoins = Singleton<PrefsContainer>.Instance.GetInt("Coins", 0);
         Singleton<PrefsContainer>.Instance.SetInt("Coins", userCoins + totalCoins, true);

         // realizamos el contador
         yield return new WaitForSeconds(0f);
         
         animatorMoneditas.SetBool("animating", true);
         while (tempCoins > 0)
         {
             yield return new WaitForFixedUpdate();
             tempCoins--;
             menuCoins.setSecondText(tempCoins.ToString());
             menuCoins.setText((userCoins + totalCoins - tempCoins).ToString());
         }

         // desactivamos las monedas
         animatorMoneditas.SetBool("animating", false);
         animatorMoneditas.gameObject.SetActive(false);
     }

     /// <summary>
     /// Rematch: reloads the active scene through the transition manager, destroying the managers
     /// object on the way.
     /// </summary>
     public void Continue()
     {
        Singleton<transitionVideoManager>.Instance.GoToScene(SceneManager.GetActiveScene().name,0,destroy);
     }

     /// <summary>
     /// Menu exit: plays the transition, then goToScene loads nextScreen and destroy removes the
     /// managers object.
     /// </summary>
     public void End()
     {
         Singleton<transitionVideoManager>.Instance.PlayTransition(
         goToScene,
         destroy, null, 5);
     }

     public void goToScene()
     {
         SceneManager.LoadScene(nextScreen);
     }

     public void destroy()
     {
         // Removes the object that Enter found by the Managers tag.
         Destroy(managers);
     }

     /// <summary>
     /// Nothing runs per frame once the match has ended; Invoke, coroutines and button callbacks
     /// drive the end flow.
     /// </summary>
     protected override void Update()
    {

    }

    public override void Leave()
    {
        base.Leave();
    }

     public void OnDestroy()
     {
         // establecemos que ahora el prefab de menú desvinculamos el prefab de
         // uso. se habrá cargado el menú correspondiente en caso que hayamos pulsado
         // una opción. Si no hay prefab y pulsamos el botón de pausa nos dará un error controlado
         // derivado del desvinculamiento del preslot.
         prefabEnd = null;

     }
}
