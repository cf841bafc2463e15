/*
 * Base for player behaviours that can be woken by Wakeup.
 */
using UnityEngine;

public abstract class PlayerBehaviour : MonoBehaviour
{
    public bool WakesNextPlayer = true;
    public abstract void Wakeup();
}
