/*
 * Exposes the ground and ball physic materials and world gravity as properties tagged for the
 * debug tool, with names prefixed "[Ball]". Each float material property spans 0 to 1 in steps of
 * 0.05, and each combine mode is an enum property. Getters and setters go straight to the assigned
 * PhysicMaterial, so a change reaches any collider using that material.
 */
using UnityEngine;


public class PhysicsManager : MonoBehaviour
{
    /// <summary>
    /// Both materials must be assigned in the Inspector, because every property dereferences them.
    /// </summary>
    public PhysicMaterial groundPM;

    public PhysicMaterial ballPM;


    void Start()
    {

    }

    void Update()
    {

    }

    [DebuggablePropertyFloat("[Ball]Ground Dynamic Friction", 0, 1, 0.05f)]
    public float GroundDynamicFriction
    {
        get { return groundPM.dynamicFriction; }
        set { groundPM.dynamicFriction = value; }
    }

    [DebuggablePropertyFloat("[Ball]Ground Static Friction", 0, 1, 0.05f)]
    public float GroundStaticFriction
    {
        get { return groundPM.staticFriction; }
        set { groundPM.staticFriction = value; }
    }

    [DebuggablePropertyFloat("[Ball]Ground Bounciness", 0, 1, 0.05f)]
    public float GroundBounciness
    {
        get { return groundPM.bounciness; }
        set { groundPM.bounciness = value; }
    }

    [DebuggablePropertyEnum("[Ball]Ground Friction Combine")]
    public PhysicMaterialCombine GroundFrictionCombine
    {
        get { return groundPM.frictionCombine; }
        set { groundPM.frictionCombine = value; }
    }

    [DebuggablePropertyEnum("[Ball]Ground Bounce Combine")]
    public PhysicMaterialCombine GroundBounceCombine
    {
        get { return groundPM.bounceCombine; }
        set { groundPM.bounceCombine = value; }
    }

    [DebuggablePropertyFloat("[Ball]Ball Bounciness", 0, 1, 0.05f)]
    public float BallBounciness
    {
        get { return ballPM.bounciness; }
        set { ballPM.bounciness = value; }
    }

    [DebuggablePropertyFloat("[Ball]Ball Dynamic Friction", 0, 1, 0.05f)]
    public float BallDynamicFriction
    {
        get { return ballPM.dynamicFriction; }
        set { ballPM.dynamicFriction = value; }
    }

    [DebuggablePropertyFloat("[Ball]Ball Static Friction", 0, 1, 0.05f)]
    public float BallStaticFriction
    {
        get { return ballPM.staticFriction; }
        set { ballPM.staticFriction = value; }
    }

    [DebuggablePropertyEnum("[Ball]Ball Friction Combine")]
    public PhysicMaterialCombine BallFrictionCombine
    {
        get { return ballPM.frictionCombine; }
        set { ballPM.frictionCombine = value; }
    }

    [DebuggablePropertyEnum("[Ball]Ball Bounce Combine")]
    public PhysicMaterialCombine BallBounceCombine
    {
        get { return ballPM.bounceCombine; }
        set { ballPM.bounceCombine = value; }
    }

    /// <summary>
    /// Spans 0 to 40 in steps of 0.1, a wider range than the material sliders.
    /// </summary>
    [DebuggablePropertyFloat("[Ball]Gravity", 0, 40, 0.1f)]
    public float Gravity
    {
        // Reported as a positive downward magnitude: the getter negates y, and setting 9.81 writes
        // (0, -9.81, 0), dropping any x or z gravity.
        get { return -Physics.gravity.y; }
        set { Physics.gravity = new Vector3(0, -value, 0); }
    }
}
