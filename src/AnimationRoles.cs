/// <summary>
/// Movement method of Human.SetAnimationMethod for the field roles: ATTACKER is the normal human
/// movement (0).
/// </summary>
public enum AnimationRoles
{
	ATTACKER = 0
}
