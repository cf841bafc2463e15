/// <summary>
/// Named values for GamePlayerMover.SetAnimationMethod (NO_ANIMATION stops the animation updates)
/// and for the movement method of Human.SetAnimationMethod (WALK is the normal human movement).
/// </summary>
public static class AnimationMethods
{
	public const int NO_ANIMATION = -1;
	public const int WALK = 0;
}
