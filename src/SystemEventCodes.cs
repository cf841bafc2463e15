/// <summary>
/// Integer codes that tag broadcast messages: system, FSM state, in-game event, shot, push and
/// slide tackle.
/// </summary>
public class SystemEventCodes
{
    public const int SYS_EVENT            = 0;
    public const int FSM_STATES           = 200;
    public const int IN_GAME_EVENT        = 400;
    public const int SHOOT                = 500;
    public const int PUSH                 = 600;
    public const int SLIDE_TACKLE         = 700;
}
