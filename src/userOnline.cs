/*
 * Holds the player's online win, lose, draw and coin counts and exchanges them with a score server
 * through coroutines that build query-string URLs. Each request uses the type and platformId from
 * GetPlatformId plus an MD5 hash of those values joined with secretKey. It then waits on a WWW
 * download, logs any error and appends the reply to texto. GetUser parses a successful reply into
 * the counters. Start must run first, because every request writes to the texto component it adds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Security.Cryptography;
using System.Text;

public class userOnline : Singleton<userOnline> {
    public Text texto;
    public int win;
    public int lose;
    public int draw;
    public int coins;
    public ScriptableDT DT;
    public string Name;
    public Texture2D UserImage;
	public string getText;
	public string userID;

	private string secretKey = "SECRET_KEY_PLACEHOLDER";
	public string addOrUpdateURL = "http://scores.example/adduser.php?";
	public string addCoinsURL = "http://scores.example/addcoins.php?";
	public string addDTURL = "http://scores.example/adddt.php?";
	public string usersListURL = "http://scores.example/displayusers.php";
	public string userURL = "http://scores.example/displayuser.php?";
	public string GuestName = "Guest";

	void Start () 
	{
		texto = gameObject.AddComponent<Text>();
	}

	/// <summary>
	/// Produces lowercase hex: each of the 16 hash bytes becomes two digits with a leading zero
	/// where needed, e.g. 0x0a gives "0a", for 32 characters.
	/// </summary>
	public string Md5Sum (string strToEncrypt) {
		UTF8Encoding ue = new UTF8Encoding();
		byte[] bytes = ue.GetBytes (strToEncrypt);
		
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider ();
		byte[] hashBytes = md5.ComputeHash (bytes);
		
		string hashString = string.Empty;
		
		for (int i = 0; i < hashBytes.Length; i++) { 
			hashString += System.Convert.ToString (hashBytes [i], 16).PadLeft (2, '0');
		}
		
		return hashString.PadLeft (32, '0'); 
	}

	public IEnumerator PostScores (int win, int lose, int draw)
	{
		int type; 
		string platformId;
		GetPlatformId (out type, out platformId);
		string hash = Md5Sum (type.ToString () + platformId + secretKey);
		string post_url = addOrUpdateURL  + "type=" +  type + "&platformId=" + platformId + "&win=" + win + "&draw=" + draw + "&lose=" + lose + "&hash=" + hash;
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		yield return hs_post; // Wait until the download is done
		if(hs_post.error != null)
		{
			Debug.Log("There was an error posting the user scores: " + hs_post.error);
		}
		// The reply is appended even after an error, so texto accumulates every response.
		texto.text += "users basedata " + hs_post.text;
	}

	public IEnumerator PostCoins (int coins)
	{
		int type; 
		string platformId;
		GetPlatformId (out type, out platformId);
		string hash = Md5Sum (type.ToString () + platformId + secretKey);
		string post_url = addCoinsURL  + "type=" + type + "&platformId=" + platformId + "&coins=" + coins + "&hash=" + hash;
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		yield return hs_post; // Wait until the download is done
		if(hs_post.error != null)
		{
			Debug.Log("There was an error posting the coins: " + hs_post.error);
		}
		texto.text += "users basedata " + hs_post.text;
		// Yielding the IEnumerator runs GetUser as a nested coroutine, so PostCoins ends only
		// after the refreshed record has been fetched.
		yield return GetUser();
	}

	public IEnumerator PostDT(int DT)
	{
		int type; 
		string platformId;
		GetPlatformId (out type, out platformId);
		string hash = Md5Sum (type.ToString () + platformId + secretKey);
		string post_url = addDTURL + "type=" + type + "&platformId=" + platformId + "&DT=" + DT + "&hash=" + hash;
		// Post the URL to the site and create a download object to get the result.
		WWW hs_post = new WWW(post_url);
		yield return hs_post; // Wait until the download is done
		if(hs_post.error != null)
		{
			Debug.Log("There was an error posting the DT: " + hs_post.error);
		}
		texto.text += "users basedata " + hs_post.text;

		// Here GetUser is started as a separate coroutine, so PostDT finishes without waiting for
		// the refresh.
		StartCoroutine (GetUser());
	}

	public IEnumerator GetUsers()
	{
		texto.text += "Loading Scores";
		WWW hs_get = new WWW(usersListURL);
		yield return hs_get;

		if(hs_get.error != null)
		{
			Debug.Log("There was an error getting the user list: " + hs_get.error + " - get text:" + hs_get.text);
		}
		texto.text += "users basedata " + hs_get.text;
	}



	/// <summary>
	/// Always returns type -1 and platformId "0" and sets Name to GuestName, so every request
	/// refers to the guest record.
	/// </summary>
	public void GetPlatformId (out int type, out string platformId) {
		type = -1;
		platformId = 0.ToString();
		Name = GuestName;
	}

	public IEnumerator GetUser ()
	{
		int type; 
		string platformId;
		GetPlatformId (out type, out platformId);
		Debug.Log ("platformid: " + platformId);
		texto.text += "Loading Scores";
		string hash = Md5Sum (type.ToString () + platformId + secretKey);
		string URL = userURL + "type=" + type + "&platformId=" + platformId + "&hash=" + hash;
		WWW hs_get = new WWW(URL);
		yield return hs_get;
		
		if(hs_get.error != null)
		{
			Debug.Log("There was an error getting the user: " + hs_get.error + " - get text:" + hs_get.text);
		}
		texto.text += "users basedata " + hs_get.text;
		getText = hs_get.text;
		Debug.Log ("texto:" + hs_get.text);
		// Replies with errors, empty text or "0 results" are not parsed, so the counters keep
		// their previous values.
		if (hs_get.error == null && hs_get.text != null && hs_get.text != string.Empty && hs_get.text != "0 results") {
			Parsear (hs_get.text);
		} 
	}

    /// <summary>
    /// Splits the reply on spaces, dropping empty pieces, and reads tokens 2 to 5; e.g. "7 guest 3
    /// 1 2 500" gives win 3, lose 1, draw 2, coins 500. Fewer tokens or non-numeric ones throw.
    /// </summary>
    void Parsear(string texto)
    {
        string[] s = texto.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
        win = int.Parse(s[2]);
        lose = int.Parse(s[3]);
        draw = int.Parse(s[4]);
        coins = int.Parse(s[5]);
    }

    /// <summary>
    /// Loads every ScriptableDT under the Resources folder DTs and returns the first whose ID
    /// matches; otherwise it logs an error and returns the first asset, which throws if none were
    /// loaded.
    /// </summary>
    ScriptableDT FindDTbyID(int ID)
    {
        ScriptableDT[] DTs = Resources.LoadAll<ScriptableDT>("DTs");
        for (int i = 0; i < DTs.Length; i++)
        {
            if (DTs[i].ID == ID)
            {
                return DTs[i];
            }
        }
        Debug.LogError("DT ID not founded");
        return DTs[0];
    }

}
