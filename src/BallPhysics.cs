/*
 * Holds tuning values for the ball's drag and for the physic materials of the ball, the floor and
 * the goal posts, and writes them into the scene. Start waits half a second, copies the drag
 * values onto the Ball, and sets friction, bounciness and combine modes on each collider. It runs
 * again on every "welcome" event and each time ballLauncher fires a new ball.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallPhysics : MonoBehaviour
{
    public float DragOnAir;
    private float AngularDragOnAir;
    public float DragOnGround = 0.5f;

    public float AngularDragOnGround;
    public PhysicMaterialCombine BallFrictionCombine;
    public PhysicMaterialCombine BallBouncinessCombine;
    public float BallDynamicFriction = 1.0f;
    public float BallStaticFriction = 0.25f;
    public float BallBounciness = 0.19f;


    public Collider Floor;
    public PhysicMaterialCombine FloorFrictionCombine;
    public PhysicMaterialCombine FloorBouncinessCombine;
    public float FloorDynamicFriction = 1.0f;
    public float FloorStaticFriction = 0.25f;
    public float FloorBounciness = 0.19f;


    public Collider[] Posts;
    public PhysicMaterialCombine PostFrictionCombine;
    public PhysicMaterialCombine PostBouncinessCombine;
    public float PostDynamicFriction = 1.0f;
    public float PostStaticFriction = 0.25f;
    public float PostBounciness = 0.19f;

    public Ball ball;


    /// <summary>
    /// Also started as a coroutine by OnWelcome and by ballLauncher, so it may run several times;
    /// each run overwrites the same settings with the current field values.
    /// </summary>
    public IEnumerator Start(){

        // Everything below happens half a second after the call, not in the same frame.
        yield return new WaitForSeconds(0.5f);
        if(ball == null){
            // Falls back to the game manager's ball only when none was assigned, so a ball set by
            // ballLauncher is kept.
            ball = SimpleGameManager.Instance.Ball;
        }
        
        ball.DragOnAir = this.DragOnAir;
        ball.AngularDragOnAir = this.AngularDragOnAir;
        ball.DragOnGround = this.DragOnGround;
        ball.AngularDragOnGround = this.AngularDragOnGround;

        SphereCollider ballCollider = ball.GetComponent<SphereCollider>();
        ballCollider.material.dynamicFriction = BallDynamicFriction;
        ballCollider.material.staticFriction = BallStaticFriction;
        ballCollider.material.bounciness = BallBounciness;
        ballCollider.material.frictionCombine = BallFrictionCombine;
        ballCollider.material.bounceCombine = BallBouncinessCombine;

        if (Floor == null)
        {
            // An assigned Floor is kept; otherwise the first object tagged "Ground" is used, and
            // if none exists the floor settings are skipped.
            GameObject floorObject = GameObject.FindGameObjectWithTag("Ground");
            if (floorObject != null)
            {
                Floor = floorObject.GetComponent<Collider>();
            }
        }
        if (Floor != null)
        {
            Floor.material.dynamicFriction = FloorDynamicFriction;
            Floor.material.staticFriction = FloorStaticFriction;
            Floor.material.bounciness = FloorBounciness;
            Floor.material.frictionCombine = FloorFrictionCombine;
            Floor.material.bounceCombine = FloorBouncinessCombine;
        }

        // Posts are rebuilt from the objects tagged "Post" on every run, replacing any array set
        // in the inspector; with no tagged objects the array is empty and no post is changed.
        GameObject[] GObjects = GameObject.FindGameObjectsWithTag("Post");
        Posts = new Collider[GObjects.Length];
        for (int i = 0; i < Posts.Length; i++)
        {
            Posts[i] = GObjects[i].GetComponent<Collider>();
        }
        if (Posts != null)
        {
            for (int i = 0; i < Posts.Length; i++)
            {
                Posts[i].material.dynamicFriction = PostDynamicFriction;
                Posts[i].material.staticFriction = PostStaticFriction;
                Posts[i].material.bounciness = PostBounciness;
                Posts[i].material.frictionCombine = PostFrictionCombine;
                Posts[i].material.bounceCombine = PostBouncinessCombine;
            }
        }
    }
    void OnEnable()
    {
        EventManager.StartListening("welcome", OnWelcome);

    }
    void OnWelcome(EventData arg0)
    {
        StartCoroutine(Start());
    }
    private void OnDisable()
    {
        EventManager.StopListening("welcome", OnWelcome);
    }
}
