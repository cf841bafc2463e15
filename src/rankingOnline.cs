/*
 * Talks to a remote ranking service over HTTP using coroutines. Separate calls fetch the week
 * number, the time left in the current period, the current scores and the previous period's
 * scores, and one call posts a country's results with an MD5 hash. Plain-text replies are parsed
 * into public fields such as the remaining time parts and the previous period's top three IDs. Raw
 * replies are appended to a Text component added in Awake. Since each call is an IEnumerator,
 * callers run it with StartCoroutine and read the fields once it finishes.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.UI;


public class rankingOnline : Singleton<rankingOnline> {

	/// <summary>
	/// This key is appended to the country ID before hashing in PostScores; it is never sent in the
	/// request itself.
	/// </summary>
	private string secretKey = "SECRET_KEY_PLACEHOLDER"; // connection key
	public string addScoreURL = "http://ranking.example/new/addRanking.php?";
	public string highscoreURL = "http://ranking.example/new/displayRanking.php";
	public string remainingTimeURL = "http://ranking.example/new/rankingRemainingTime.php";
	public string weekNumberURL =  "http://ranking.example/new/displayLastWeekNumber.php";
	public string lastRankingURL =  "http://ranking.example/new/displayLastRanking.php";
	/// <summary>
	/// These are set only when the remaining-time reply starts with "+"; otherwise they keep their
	/// earlier values.
	/// </summary>
	public int remainingDays, remainingHours, remainingMinutes, remainingSeconds;
	public Text texto;
	public int weekNumber;
	/// <summary>
	/// Filled by parseLastScores. The first is set to -1 when no line scores above zero, while the
	/// second and third keep their earlier values in that case.
	/// </summary>
	public int lastWinnerFirstID, lastWinnerSecondID, lastWinnerThirdiD;

	void Awake(){
		// Collects raw replies; PostScores, GetScores and GetLastScores append to it and never
		// clear it.
		texto = gameObject.AddComponent<Text>();
 	}
	// Use this for initialization
	void Start () {
	

	}

	public IEnumerator getWeekNumber(){
		WWW www = new WWW (weekNumberURL);
		// Yielding the WWW object suspends the coroutine until the download ends.
		yield return www;

	if (www.text != null && www.text != string.Empty) {
			// int.Parse throws on any non-empty reply that is not a plain integer, which ends the
			// coroutine.
			weekNumber = int.Parse(www.text) ;
		}
	}
	public IEnumerator getRemainingTime(){
		WWW www = new WWW (remainingTimeURL);
		yield return www;
		
		
		if (www.text != null && www.text != string.Empty) {
			
			parseRemaining(www.text);	
		}
	}
	
	/// <summary>
	/// Expects at least five space-separated fields: a sign, then days, hours, minutes and seconds.
	/// For example, "+ 2 5 30 10" gives 2 days, 5 hours, 30 minutes and 10 seconds. With fewer
	/// fields, the log line throws before anything is parsed.
	/// </summary>
	void parseRemaining(string text){
		string []tempo = text.Split(' ');
		Debug.Log("sign:"+ tempo[0]+" days:"+tempo[1]+" hours:"+tempo[2]+" minutes:"+tempo[3]+" seconds:"+tempo[4]);
		
		if(tempo[0] == "+"){
			
			remainingDays = int.Parse(tempo[1]);
			remainingHours = int.Parse(tempo[2]);
			remainingMinutes = int.Parse(tempo[3]);
			remainingSeconds = int.Parse(tempo[4]);
			
		}
		
				
		
	}

    /// <summary>
    /// Returns the hex MD5 of the UTF-8 bytes. Each byte becomes two lowercase hex digits, with
    /// 0x0A giving "0a". MD5 yields 16 bytes, so the result is 32 characters and the final PadLeft
    /// adds nothing.
    /// </summary>
    public string Md5Sum(string strToEncrypt)
    {
        System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        // encrypt bytes
        System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the encrypted bytes back to a string (base 16)
        string hashString = "";

        for (int i = 0; i < hashBytes.Length; i++)
        {
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        return hashString.PadLeft(32, '0');
    }

	public void postScore(){

		
	}
	
	// Post score to db
	public IEnumerator PostScores(int countryID, int win, int draw, int loose) {
		            
		// The hash covers only the country ID followed by the key; the win, draw and loss counts
		// are not part of it.
		string hash = Md5Sum(countryID+secretKey); // md5 for security
            
		// The values go in the query string, and WWW built from only a URL sends a GET request.
		string post_url = addScoreURL + "countryID=" + countryID + "&win=" + win 
		                  + "&draw=" + draw + "&loose=" + loose + "&hash=" + hash; //post url
		
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		yield return hs_post; // Wait until hs loads info from post_url
		
		// An error is only logged; the reply text is still appended to texto below.
		if (hs_post.error != null)
		{
			print( "There was an error posting the high score: " + hs_post.error +" text"+hs_post.text );
		}
		
		texto.text += "ranking online: "+hs_post.text;
		
	}
	
    //Get score From DB.
    public IEnumerator GetScores() {
        texto.text += "ranking online: Loading Scores";
        WWW hs_get = new WWW(highscoreURL);
        yield return hs_get;
        
        if (hs_get.error != null)
        {
            print( "There was an error getting the high score: " + hs_get.error +" - get text:"+hs_get.text);
        }

        // Parsing happens only when there is no error and the body is non-empty.
        if (hs_get.error == null && hs_get.text != null && hs_get.text != string.Empty) {
            texto.text += "ranking online: " + hs_get.text;
			
			parseScores(hs_get.text);	

        }
    }

	        //Get score From DB.
    public IEnumerator GetLastScores() {
        texto.text += "ranking online: Loading Scores";
        WWW hs_get = new WWW(lastRankingURL);
        yield return hs_get;
        
        if (hs_get.error != null)
        {
            print( "There was an error getting the high score: " + hs_get.error +" - get text:"+hs_get.text);
        }

        // A "0 results" body is treated as no data and skipped.
        if (hs_get.error == null && hs_get.text != null && hs_get.text != string.Empty && hs_get.text != "0 results") {
            texto.text += "ranking online: " + hs_get.text;
			
			parseLastScores(hs_get.text);	

        }
    }
	// get each line per data
	public void parseScores(string texto){
		
		GameObject countriesManagerObject =  GameObject.FindGameObjectWithTag("CountriesManager");
		countriesMenuManager countryManager = countriesManagerObject.GetComponent<countriesMenuManager>();
		
		ScriptableCountry []CountryList = countryManager.countries;
		
		// This ends up holding the largest country ID in the list, or 0 if the list is empty or
		// every ID is 0 or less.
		int lowestIDonArray = 0;
		
		for(int idCount = 0; idCount < CountryList.Length; idCount++){
			if(lowestIDonArray < CountryList[idCount].ID){
				lowestIDonArray = CountryList[idCount].ID;
			}
		
		}

		
        if (texto != "0 results")
        {
            // Splits on both CRLF and LF and drops empty entries, so a trailing newline adds no
            // row. Each row needs ID, win, draw and loss as space-separated integers; fewer fields
            // throw.
            string[] lines = texto.Split(new[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < lines.Length; i++)
            {
				string[] rankingReturn = lines[i].Split(new[] {" "}, System.StringSplitOptions.RemoveEmptyEntries);
				
				int countryIDReturn = int.Parse(rankingReturn[0]);
				int countryWin = int.Parse(rankingReturn[1]);
				int countryDraw = int.Parse(rankingReturn[2]);
				int countryLoose = int.Parse(rankingReturn[3]);
			
			}
		}
	}
		// get each line per data
	public void parseLastScores(string texto){
		
			// Three passes over the same lines pick the top three by points, where points are wins
			// times 3 plus draws; for example, 4 wins and 2 draws give 14. Each pass keeps the
			// first line with the highest score strictly above zero, skipping IDs already chosen,
			// so ties go to the earlier line.
			string[] lines = texto.Split(new[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

		int asd = 0;

		// This reset to -1 keeps a stale first place from being excluded in the later passes.
		lastWinnerFirstID = -1;

		for(int j = 0; j < lines.Length;j++){
			string[] splited = lines[j].Split(new[] {" "}, System.StringSplitOptions.RemoveEmptyEntries);
			
			int countryIDReturn = int.Parse(splited[0]);
			int countryWin = int.Parse(splited[1]);
			int countryDraw = int.Parse(splited[2]);
			int countryLoose = int.Parse(splited[3]);

			int newScore = countryWin*3 + countryDraw;

			if(newScore > asd){
				lastWinnerFirstID = countryIDReturn;
				asd = newScore;
			}

		}

		// Each pass starts from 0, so a line must score at least 1 to be picked.
		asd = 0;


		for(int j = 0; j < lines.Length;j++){
			string[] splited = lines[j].Split(new[] {" "}, System.StringSplitOptions.RemoveEmptyEntries);
			
			int countryIDReturn = int.Parse(splited[0]);
			int countryWin = int.Parse(splited[1]);
			int countryDraw = int.Parse(splited[2]);
			int countryLoose = int.Parse(splited[3]);

			int newScore = countryWin*3 + countryDraw;

			if(newScore > asd && countryIDReturn != lastWinnerFirstID){
				lastWinnerSecondID = countryIDReturn;
				asd = newScore;
			}

		}
		asd = 0;

			for(int j = 0; j < lines.Length;j++){
			string[] splited = lines[j].Split(new[] {" "}, System.StringSplitOptions.RemoveEmptyEntries);
			
			int countryIDReturn = int.Parse(splited[0]);
			int countryWin = int.Parse(splited[1]);
			int countryDraw = int.Parse(splited[2]);
			int countryLoose = int.Parse(splited[3]);

			int newScore = countryWin*3 + countryDraw;

			if(newScore > asd && countryIDReturn != lastWinnerFirstID && countryIDReturn != lastWinnerSecondID){
				lastWinnerThirdiD = countryIDReturn;
				asd = newScore;
			}

		}


		
	}
	
	/// <summary>
	/// Yielding an IEnumerator inside a coroutine started with StartCoroutine runs it as a nested
	/// coroutine and waits until it finishes.
	/// </summary>
	public IEnumerator initializeCountriesRanking(){
        yield return GetScores();
    }
}
