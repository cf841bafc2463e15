using UnityEngine;

public class Ball_MultiplayerNonAuthoritySolver : MonoBehaviour, IBallSolver
{
    public void OnGrabLooseBall()
    {
        Debug.Log("Ball_MultiplayerNonAuthoritySolver  OnGrabLooseBall");
        NetworkInfo networkInfo = SimpleGameManager.Instance.Ball.networkInfo;
        if (networkInfo != null)
        {
            // Requests ownership of the ball's network object only when it has network info;
            // otherwise the grab only logs.
            SimpleGameManager.Instance.multiplayerApp.context.TakeAuthorityOverObject(networkInfo);
            // The side with the ball settles the restarts; the other side is told to stop.
            SimpleGameManager.Instance.SetSolver(true);
            SimpleGameManager.Instance.multiplayerApp.BroadCastMessageToConnectedClients(400, NetworkGameFSM.CHANGE_SOLVER);
        }
    }
}
