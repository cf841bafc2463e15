// "Soccer Tutorial": the match scene with the tutorial on (three players a side, no referee), the
// coach's panel (TutorialManager: the dialogue keys and the step commands between them, the button
// hints by controller type) and the talk state's coach.
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		/// <summary>
		/// The coach's lines in order; an entry starting with "-" starts that lesson.
		/// </summary>
		public static readonly string[] TutorialLines =
		{
			"tutorial text 1", "tutorial text 2", "tutorial text 3", "-walk",
			"tutorial text 5", "-run",
			"tutorial text 7", "tutorial text 8", "tutorial text 9", "-pass",
			"tutorial text 11", "tutorial text 12", "-slidetackle",
			"tutorial text 14", "-dodgejump",
			"tutorial text 16", "-dodgetwist",
			"tutorial text 17", "-goal",
			"tutorial text 18",
		};

		static partial void SoccerTutorial()
		{
			// The tutorial rival's dribbling heads for its goal (only the direction of this counts).
			Resources.Load<GameObject>("PlayerStates/PlayerStates").GetComponent<GamePlayerState_TutorialDribbling>().iaFrontMoving = 120f;
			MatchContext match = Match(true);
			match.Game.p2Human = false;
			TutorialManager tutorial = match.Game.tutorialManager;
			tutorial.text = new List<string>(TutorialLines);
			tutorial.buttons = Blanks<GameObject>(match.Tutorial, "buttons", 4);
			GameManagerState_TutorialTalk talk = match.Game.GetComponentInChildren<GameManagerState_TutorialTalk>();
			talk.DTAnimations = new[] { "talk" };
		}
	}
}
