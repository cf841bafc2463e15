/*
 * Power-up that acts on every player whose Iidd is not 0. For each one it adds speedAdd to running
 * and dribbling speed, swaps the third material on a named skinned mesh for a given material,
 * shows an indicator and tells the player's current state. Leave subtracts the same amount and
 * writes the saved material back.
 */
using UnityEngine;

public class PowerUp_Speed : PowerUp
{
    public float speedAdd;
    /// <summary>
    /// One slot serves all affected players. Each pass in Enter overwrites it, so Leave writes the
    /// last-seen material back to every player.
    /// </summary>
    private Material initialMaterial;

    public Material material;

    public override void Enter(GamePlayer[] players, System.Collections.Generic.List<PowerUp> powerUps)
    {
        base.Enter(players, powerUps);

        foreach (GamePlayer player in players)
        {
            // Players whose Iidd is 0 are skipped here and also in Leave.
            if (player.Iidd != 0)
            {
                player.speed += speedAdd;
                player.dribblingSpeed += speedAdd;
                SkinnedMeshRenderer SMR = player.modelTransform.Find("polySurface191").GetComponent<SkinnedMeshRenderer>();
                // Renderer.materials returns an array copy, so slot 2 is replaced in that copy and
                // the whole array is assigned back. The mesh needs at least three materials.
                Material[] materials = SMR.materials;
                initialMaterial = materials[2];
                materials[2] = material;
                SMR.materials = materials;
                player.GetComponentInChildren<PlayerControlledIndicator>().AddPowerUp("speed");
                player.CurrentState.OnPowerUpSpeed(true);
            }
        }

        // Devtodev Custom Event
        var dict = new DevToDev.CustomEventParams();
        dict.AddParam("normalized time", (double)(players[0].manager.GameTime / players[0].manager.totalTime));
        dict.AddParam("type", "speed");
        DevToDev.Analytics.CustomEvent("PowerUp Started", dict);
    }

    public override void Leave()
    {
        // Base Leave runs first here. The players array stored by Enter is still read after that.
        base.Leave();

        foreach (GamePlayer player in players)
        {
            if (player.Iidd != 0)
            {
                // The adjustments are additive, so they cancel out only if speedAdd has not
                // changed between Enter and Leave.
                player.speed -= speedAdd;
                player.dribblingSpeed -= speedAdd;
                SkinnedMeshRenderer SMR = player.modelTransform.Find("polySurface191").GetComponent<SkinnedMeshRenderer>();
                Material[] materials = SMR.materials;
                materials[2] = initialMaterial;
                SMR.materials = materials;
                player.GetComponentInChildren<PlayerControlledIndicator>().quitPowerUps();
                player.CurrentState.OnPowerUpSpeed(false);

            }
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }
}
