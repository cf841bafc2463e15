/*
 * Loose-ball strike that fills a tagged on-screen bar while charging, takes its upward speed from
 * yCurve by charge, and lets the horizontal stick slide the aim target along z, mirrored by
 * CourtSide.
 */
using Rewired;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GamePlayerState_LooseBallPenalty : GamePlayerState_LooseBallStrike
{
    private UnityEngine.UI.Image shootBar;

    public override void Enter(FSMData data = null)
    {
        base.Enter(data);
        chargeBarAction = new Action(OnChargeBarPenalty);
        shootBar = GameObject.FindGameObjectWithTag("penaltyShotBar").GetComponent<Image>();
        shootBar.enabled = true;
        RawImage component = GameObject.FindGameObjectWithTag("penaltyShotBarBackground").GetComponent<RawImage>();
        component.enabled = true;
    }

    protected override Vector3 YCalculator(Vector3 kickDir, float strength, float chargeFactor)
    {
        Debug.Log("yStr " + yCurve.Evaluate(chargeFactor) + " chargeFactor " + chargeFactor);
        return (kickDir.x * Vector3.right + kickDir.z * Vector3.forward) * strength + Vector3.up * yCurve.Evaluate(chargeFactor);
    }

    public void OnChargeBarPenalty()
    {
        // Fill is the used share of charge time, clamped to 0..1: chargeTime 2 with 0.5 left shows
        // 0.75.
        shootBar.fillAmount = Mathf.Clamp((chargeTime - chargeTimeLeft) / chargeTime, 0f, 1f);
        chargeTimeLeft -= Time.fixedDeltaTime;
    }

    protected override void Aim()
    {
        player.GetDebugShooting().position += player.PlayerInput.GetAxis("Move Horizontal") * Vector3.back * (float)player.CourtSide * Time.deltaTime * ZFactor;
    }
}
