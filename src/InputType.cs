/// <summary>
/// Values of EventData.intData for events raised without an input: None when no input caused
/// the event.
/// </summary>
public static class InputType
{
	public const int None = 0;
}
