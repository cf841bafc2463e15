using UnityEngine;

/// <summary>
/// Fetches the animators of two InstantiateTPose players so both can be snapped into the same pose
/// together.
/// </summary>
public class SetAnimationValues : MonoBehaviour
{
    [SerializeField]
    InstantiateTPose gamePlayer1;

    [SerializeField]
    InstantiateTPose gamePlayer2;

    [SerializeField]
    Animator animator1;

    [SerializeField]
    Animator animator2;
 
	private void Awake()
	{
    }

    // Start is called before the first frame update
	void Start()
    {
        // This runs in Start, so it overwrites any animators assigned in the inspector.
        animator1 = gamePlayer1.animator;
        animator2 = gamePlayer2.animator;
    }

    // Update is called once per frame
    void Update()
    {


    }
    
    public void MakeChanges()
    {
        // A transition time of 0 jumps straight into the state without blending.
        animator1.CrossFade("Standing Frente", 0f);
        animator2.CrossFade("Standing Frente", 0f);
    }
}
