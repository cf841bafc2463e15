/*
 * Shows a penalty shoot-out scoreboard. Start fills in the team names and flags from matchData.
 * Each Goal call colours one kick slot for the kicking side, counts that side's turn and updates
 * its score text. Both sides share the slot index actualGoal, which advances only after an away
 * kick, so a home kick and the away kick after it fill the same column.
 */
using UnityEngine;
using UnityEngine.UI;

public class penaltiesUI : MonoBehaviour
{
	[SerializeField]
	private Text homeName;

	[SerializeField]
	private Text awayName;

	[SerializeField]
	private RawImage homeFlag;

	[SerializeField]
	private RawImage awayFlag;

	[SerializeField]
	private Text homePointsText;

	[SerializeField]
	private Text awayPointsText;

	[SerializeField]
	private Image[] homeGoalsSprites;

	[SerializeField]
	private Image[] awayGoalsSprites;

	private int actualGoal;

	private int homeTurns;

	private int awayTurns;

	private int homeScore;

	private int awayScore;

	[SerializeField]
	private Color onGoalColor = Color.green;

	[SerializeField]
	private Color onNoGoalColor = Color.red;

	[SerializeField]
	private Color emptyColor = Color.white;

	public int ActualGoal
	{
		get
		{
			return actualGoal;
		}
	}

	/// <summary>
	/// True once home has taken five or more kicks: a homeTurns of 5 gives true, and 4 gives false.
	/// </summary>
	public bool MaxSuperated
	{
		get
		{
			if (homeTurns > 4)
			{
				return true;
			}
			return false;
		}
	}

	public int HomeScore
	{
		get
		{
			return homeScore;
		}
	}

	public int AwayScore
	{
		get
		{
			return awayScore;
		}
	}

	public int HomeTurns
	{
		get
		{
			return homeTurns;
		}
	}

	public int AwayTurns
	{
		get
		{
			return awayTurns;
		}
	}

	public bool SameTurns
	{
		get
		{
			return homeTurns == awayTurns;
		}
	}

	private void Start()
	{
		actualGoal = 0;
		homeName.text = Singleton<matchData>.Instance.homeTeam.country.shortName;
		awayName.text = Singleton<matchData>.Instance.awayTeam.country.shortName;
		homeFlag.texture = Singleton<matchData>.Instance.homeTeam.country.bandera;
		awayFlag.texture = Singleton<matchData>.Instance.awayTeam.country.bandera;
	}

	public void Goal(int team, bool goal)
	{
		// Only team 1 is home, and any other value is scored as away. The home branch leaves
		// actualGoal unchanged, so the next away kick fills the same slot index.
		if (team == 1)
		{
			if (goal)
			{
				homeGoalsSprites[actualGoal].color = onGoalColor;
				homeScore++;
			}
			else
			{
				homeGoalsSprites[actualGoal].color = onNoGoalColor;
			}
			homeTurns++;
			homePointsText.text = homeScore.ToString();
			return;
		}
		if (goal)
		{
			awayGoalsSprites[actualGoal].color = onGoalColor;
			awayScore++;
		}
		else
		{
			awayGoalsSprites[actualGoal].color = onNoGoalColor;
		}
		awayTurns++;
		awayPointsText.text = awayScore.ToString();
		// From the fifth away kick on, each away kick clears every slot on both sides and sets
		// actualGoal to 0. Later rounds are therefore drawn only in the first slot.
		if (awayTurns < 5)
		{
			actualGoal++;
		}
		else
		{
			actualGoal = 0;
			for (int i = 0; i < homeGoalsSprites.Length; i++)
			{
				homeGoalsSprites[i].color = emptyColor;
			}
			for (int j = 0; j < awayGoalsSprites.Length; j++)
			{
				awayGoalsSprites[j].color = emptyColor;
			}
		}
	}
}
