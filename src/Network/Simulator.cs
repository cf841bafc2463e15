namespace Network
{
    /// <summary>
    /// Network conditions simulator. MultiplayerApplication only creates it; packets go straight
    /// through the transport.
    /// </summary>
    public class Simulator
    {
    }
}
