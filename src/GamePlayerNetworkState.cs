/*
 * Shared base for network-driven player states; adds nothing to GamePlayerState.
 */
using UnityEngine;


public class GamePlayerNetworkState : GamePlayerState {   
}
