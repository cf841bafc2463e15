// Stands in for the animation clips of the transition video's Animators (transitionA, Loop, transitionB):
// Unity's clip, started by the Animator's "transition" trigger, calls TransitionAnimation.OnMedium
// halfway through and OnEnd at its end through animation events; a looping clip calls OnEnd at the
// end of every cycle. Clip time runs on unscaled time.
using UnityEngine;

namespace GameHost
{
	public class TransitionClip : MonoBehaviour
	{
		public float length = 0.5f;
		public bool loop;

		float time = -1f;
		bool medium;

		void Update()
		{
			Animator animator = GetComponent<Animator>();
			if (time < 0f && animator.GetBool("transition"))
			{
				animator.ResetTrigger("transition");
				time = 0f;
				medium = false;
				return;
			}
			if (time < 0f)
			{
				return;
			}

			time += Time.unscaledDeltaTime;
			TransitionAnimation events = GetComponent<TransitionAnimation>();
			if (!medium && time >= length / 2f)
			{
				medium = true;
				events.OnMedium();
			}
			if (time >= length)
			{
				time = loop ? 0f : -1f;
				medium = false;
				events.OnEnd();
			}
		}
	}
}
