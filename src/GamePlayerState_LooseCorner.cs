/*
 * Adds no members and behaves exactly like its LooseLobbing base state.
 */
using DG.Tweening;
using Rewired;
using UnityEngine;

public class GamePlayerState_LooseCorner : GamePlayerState_LooseLobbing
{
}
