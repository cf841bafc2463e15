using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// The stadium screen, the "VideoPlayer" object beside the game manager: the VideoPlayer on this
/// object and the clips the game states pick by index (0 kickoff, 1 goal, 2 half time, 3 second
/// half, 4 corner, 5 goal kick, 6 time up, 7 penalties, 8 penalty).
/// </summary>
public class VideoPlayerInstance : MonoBehaviour
{
	public VideoClip[] videos;

	private VideoPlayer videoPlayer;

	void Awake()
	{
		videoPlayer = GetComponent<VideoPlayer>();
	}

	/// <summary>
	/// Replaces whatever clip is showing; a looping clip keeps playing until the next call.
	/// </summary>
	public void PlayVideo(int index, bool loop = false)
	{
		videoPlayer.clip = videos[index];
		videoPlayer.isLooping = loop;
		videoPlayer.Play();
	}
}
