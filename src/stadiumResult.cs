using UnityEngine;

/// <summary>
/// Tag data for a stadium board: which team it shows and whether it shows the name or the points,
/// read by stadiumManager.
/// </summary>
public class stadiumResult : MonoBehaviour {
	public enum Team {home, away };
	public enum Type {name,points};
	public Team selectedTeam;
	public Type selectedType;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
