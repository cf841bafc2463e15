/*
 * Plays one randomly chosen clip from NineTenFootballStars on VoiceSource, voiceDelay seconds
 * after the object starts. The clip array must not be empty, or the indexing throws.
 */
using System.Collections;
using UnityEngine;

public class introVoice : MonoBehaviour
{
	public AudioClip[] NineTenFootballStars;
	public AudioSource VoiceSource;

	public float voiceDelay = 1f;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine(PlayGolazoSoundAfterDelay());
	}

	IEnumerator PlayGolazoSoundAfterDelay ()
	{
		yield return new WaitForSeconds(voiceDelay);

		VoiceSource.clip = NineTenFootballStars[Random.Range(0, NineTenFootballStars.Length)];
		VoiceSource.Play();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
