/*
 * Sets up the match stadium once, on the first "welcome" event, and keeps its scoreboard text in
 * step with "goal" events. The coroutine picks light and weather when RandomStadium is set, loads
 * a random stadium asset by name if none is assigned, and stores light and weather in matchData.
 * It can instantiate the stadium prefab, then after half a second retextures flag objects by tag
 * and binds the scoreboard TextMesh objects. OnDestroy unloads the stadium asset.
 */
using System.Collections;
using UnityEngine;

public class stadiumManager : MonoBehaviour {
    public ScriptableStadium stadium;
    public matchData.LightType lightType;
    public matchData.Weather weatherType = matchData.Weather.normal;
    public string[] stadiumNames;
    public bool InstantiateStadium;
    public bool RandomStadium;
	TextMesh homePoints;
	TextMesh awayPoints;

	public bool isInitialized;
    /// <summary>
    /// isInitialized is set before the first yield, so a repeated "welcome" event won't start a
    /// second coroutine.
    /// </summary>
    IEnumerator StartStadium() {
		isInitialized = true;
		if(RandomStadium) {
			// Integer Random.Range excludes its maximum, so light takes values 0 to 3; weather
			// stays normal unless night is picked, then takes 0 to 2.
			lightType = (matchData.LightType)Random.Range(0, 4);
        	weatherType = matchData.Weather.normal;
            if (lightType == matchData.LightType.night)
                weatherType = (matchData.Weather)Random.Range(0, 3);
		}

        if (stadium == null) {
            // Picks an index from 0 to Length-1; the loaded asset is also stored on
            // SimpleGameManager.
            int random = Random.Range(0, stadiumNames.Length);
            stadium = Resources.Load("Stadiums/" + stadiumNames[random]) as ScriptableStadium;
            SimpleGameManager.Instance.stadium = stadium;
            print("stadium to create: " + stadiumNames[random]);
        }

        Singleton<matchData>.Instance.light = lightType;
        Singleton<matchData>.Instance.weather = weatherType;

        if (InstantiateStadium)
        {
            Instantiate(stadium.stadiumNormalPrefab);
        }
        

		// The tag lookups below run half a second after the stadium is instantiated, in a later
		// frame.
		yield return new WaitForSeconds(0.5f);
        //cambiar textura banderas
        GameObject[] GObjects = GameObject.FindGameObjectsWithTag("stadiumFlagHome");       
        for (int i = 0; i < GObjects.Length; i++) {
            GObjects[i].GetComponent<Renderer>().material.mainTexture = Singleton<matchData>.Instance.homeTeam.country.banderaStadium;
        }
        
        GObjects = GameObject.FindGameObjectsWithTag("stadiumFlagAway");
        for (int i = 0; i < GObjects.Length; i++) {
            GObjects[i].GetComponent<Renderer>().material.mainTexture = Singleton<matchData>.Instance.awayTeam.country.banderaStadium;
        }

        GObjects = GameObject.FindGameObjectsWithTag("stadiumFlagHomeShort");
        for (int i = 0; i < GObjects.Length; i++) {
            GObjects[i].GetComponent<Renderer>().material.mainTexture = Singleton<matchData>.Instance.homeTeam.country.banderaStadiumCortas;
        }

        GObjects = GameObject.FindGameObjectsWithTag("stadiumFlagAwayShort");
        for (int i = 0; i < GObjects.Length; i++) {
            GObjects[i].GetComponent<Renderer>().material.mainTexture = Singleton<matchData>.Instance.awayTeam.country.banderaStadiumCortas;
        }

        GObjects = GameObject.FindGameObjectsWithTag("stadiumFlagHomeLong");
        for (int i = 0; i < GObjects.Length; i++) {
            GObjects[i].GetComponent<Renderer>().material.mainTexture = Singleton<matchData>.Instance.homeTeam.country.banderaStadiumLargas;
        }

        GObjects = GameObject.FindGameObjectsWithTag("stadiumFlagAwayLong");
        for (int i = 0; i < GObjects.Length; i++) {
            GObjects[i].GetComponent<Renderer>().material.mainTexture = Singleton<matchData>.Instance.awayTeam.country.banderaStadiumLargas;
        }

		// Scoreboard objects carry stadiumResult: points entries are cached for OnGoal, and name
		// entries get the team's short name in upper case.
		GObjects= GameObject.FindGameObjectsWithTag("stadiumResults");
		for (int i = 0; i < GObjects.Length; i++) {
			if(GObjects[i].GetComponent<stadiumResult>().selectedType == stadiumResult.Type.points){
				if(GObjects[i].GetComponent<stadiumResult>().selectedTeam == stadiumResult.Team.home){homePoints = GObjects[i].GetComponent<TextMesh>();}  
                else if (GObjects[i].GetComponent<stadiumResult>().selectedTeam == stadiumResult.Team.away) { awayPoints = GObjects[i].GetComponent<TextMesh>(); }  
			}
			else if(GObjects[i].GetComponent<stadiumResult>().selectedType == stadiumResult.Type.name){
				
				if(GObjects[i].GetComponent<stadiumResult>().selectedTeam == stadiumResult.Team.home){GObjects[i].GetComponent<TextMesh>().text =  Singleton<matchData>.Instance.homeTeam.country.shortName.ToUpper();}
				if(GObjects[i].GetComponent<stadiumResult>().selectedTeam == stadiumResult.Team.away){GObjects[i].GetComponent<TextMesh>().text =  Singleton<matchData>.Instance.awayTeam.country.shortName.ToUpper();}
			}
		}

        
    }

	void OnDisable(){
        EventManager.StopListening("goal", OnGoal);
		EventManager.StopListening("welcome",OnWelcome);
    }

	/// <summary>
	/// Listeners are added on enable and removed on disable, so a disabled manager ignores welcome
	/// and goal events.
	/// </summary>
	void OnEnable(){
        EventManager.StartListening("goal", OnGoal);
		EventManager.StartListening("welcome",OnWelcome);
	}
	void OnWelcome(EventData arg0){
		if(!isInitialized){
        	StartCoroutine(StartStadium());
		}
    }
	/// <summary>
	/// Score index 1 feeds the home board and index 0 the away board; a board that was never found
	/// stays null and is skipped.
	/// </summary>
	public void OnGoal(EventData eventData){
		if(homePoints!= null) {
			homePoints.text = SimpleGameManager.Instance.Score[1] + "";
		}
		if (awayPoints != null) {
			awayPoints.text = SimpleGameManager.Instance.Score[0] + "";
		}
	}
	/// <summary>
	/// Stops the setup coroutine before unloading the asset it reads.
	/// </summary>
	public void OnDestroy(){
		StopAllCoroutines();
		Resources.UnloadAsset(stadium);
		stadium = null;
	}
}
