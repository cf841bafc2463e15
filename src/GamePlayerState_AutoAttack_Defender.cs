/*
 * Adds nothing to GamePlayerState_AutoAttack and behaves the same under its own type.
 */
using UnityEngine;

public class GamePlayerState_AutoAttack_Defender : GamePlayerState_AutoAttack {
}
