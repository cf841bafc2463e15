using UnityEngine;

/// <summary>
/// The world cup in progress, kept across scenes: eight groups of four countries (row 0 of group 0
/// is the player's country), the winners of each knockout round and the bracket scores.
/// </summary>
public class worldCupData : Singleton<worldCupData>
{
	/// <summary>
	/// The player's stage in the cup; callers advance it with ++, so the order matters.
	/// </summary>
	public enum cupState { grupos, segundoPartido, tercerPartido, octavos, cuartos, semifinal, final, end }

	public class countryState
	{
		public ScriptableCountry country;
		public int win;
		public int looses;
		public int draw;
		/// <summary>
		/// Goals scored in the group matches.
		/// </summary>
		public int goals;
		public cupState instancia;
	}

	public class array1d
	{
		public countryState[] row = new countryState[4];
	}

	/// <summary>
	/// The eight groups; null until countriesMenuManager.initializeCountriesWorldCup fills them.
	/// </summary>
	public array1d[] countries = new array1d[8];

	public ScriptableCountry[] octavosWinners = new ScriptableCountry[8];
	public ScriptableCountry[] cuartosWinners = new ScriptableCountry[4];
	public ScriptableCountry[] semifinalWinners = new ScriptableCountry[2];
	/// <summary>
	/// Winner of the player's last group match, null on a draw.
	/// </summary>
	public ScriptableCountry lastWinner;

	/// <summary>
	/// The player's last knockout match: player goals, opponent goals, home and away penalties.
	/// </summary>
	public int[] LastPlayerScore = new int[4];

	/// <summary>
	/// Bracket scores, two slots per match; -1 is a match not played.
	/// </summary>
	public int[] goals = notPlayed();
	public int[] goalsPenaltys = notPlayed();

	public bool Lose;
	public bool RealLose;

	static int[] notPlayed()
	{
		int[] slots = new int[32];
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i] = -1;
		}
		return slots;
	}

	/// <summary>
	/// Ranks a group: the out values are indices into row, from first to fourth place. Points are 3
	/// per win and 1 per draw; equal points go to more goals, then to the lower index.
	/// </summary>
	public void calculate(countryState[] row, out int first, out int second, out int third, out int fourth)
	{
		int[] order = new int[row.Length];
		for (int i = 0; i < order.Length; i++)
		{
			order[i] = i;
		}

		// Insertion sort, so equal rows keep their order.
		for (int i = 1; i < order.Length; i++)
		{
			int current = order[i];
			int j = i - 1;
			while (j >= 0 && isAhead(row[current], row[order[j]]))
			{
				order[j + 1] = order[j];
				j--;
			}
			order[j + 1] = current;
		}

		first = order[0];
		second = order[1];
		third = order[2];
		fourth = order[3];
	}

	bool isAhead(countryState a, countryState b)
	{
		int pointsA = a.win * 3 + a.draw;
		int pointsB = b.win * 3 + b.draw;
		if (pointsA != pointsB)
		{
			return pointsA > pointsB;
		}
		return a.goals > b.goals;
	}

	/// <summary>
	/// Plays a group match between two CPU countries: each side scores 0 to 4 at random.
	/// </summary>
	public void simulatePartido(countryState a, countryState b)
	{
		int goalsA = Random.Range(0, 5);
		int goalsB = Random.Range(0, 5);

		a.goals += goalsA;
		b.goals += goalsB;

		if (goalsA > goalsB)
		{
			a.win++;
			b.looses++;
		}
		else if (goalsA < goalsB)
		{
			a.looses++;
			b.win++;
		}
		else
		{
			a.draw++;
			b.draw++;
		}
	}

	/// <summary>
	/// Records the player's group match on the opponent's row: win, looses and draw are added as
	/// given (1 or 0, from the opponent's side) and goals are the goals it scored.
	/// </summary>
	public void setCountryGoals(ScriptableCountry country, int win, int looses, int draw, int goals)
	{
		for (int i = 0; i < countries.Length; i++)
		{
			for (int j = 0; j < countries[i].row.Length; j++)
			{
				if (countries[i].row[j].country == country)
				{
					countries[i].row[j].win += win;
					countries[i].row[j].looses += looses;
					countries[i].row[j].draw += draw;
					countries[i].row[j].goals += goals;
					return;
				}
			}
		}
	}
}
