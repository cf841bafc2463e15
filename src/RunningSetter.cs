/// <summary>
/// Animation method of Human.SetAnimationMethod: BALL is the locking four-way update (1) used
/// while running with the ball in view.
/// </summary>
public enum RunningSetter
{
	BALL = 1
}
