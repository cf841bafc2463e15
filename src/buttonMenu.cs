/*
 * Gives a menu button four visual states, each a GameObject, plus an action to run. Each state
 * method shows its own object, hides the other three and records the state, which the is* queries
 * then read. DoAction invokes the UnityEvent set in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public enum button_state
{
    highlighted,
    selected,
    active,
    inactive,
    None
}

public class buttonMenu : MonoBehaviour
{
    public GameObject activeAnim;
    public GameObject highligtedAnim;
    public GameObject selectedAnim;
    public GameObject inactiveAnim;
    public UnityEvent ButtonAction;
    /// <summary>
    /// Holds the last state set by active, inActive, select or highlight.
    /// </summary>
    public button_state state;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void DoAction()
    {
        ButtonAction.Invoke();
    }

    /// <summary>
    /// Shows the first object and hides the other three; any argument that is null or destroyed is
    /// skipped, so a button lacking one of the state objects still works.
    /// </summary>
    public void activeAndInactive(GameObject active,GameObject inactive1,GameObject inactive2,GameObject inactive3){
        if(active){
            active.SetActive(true);
        }
        if(inactive1){
            inactive1.SetActive(false);
        }
        if(inactive2){
            inactive2.SetActive(false);
        }
        if(inactive3){
            inactive3.SetActive(false);
        }
    }

    public void active(){
        activeAndInactive(activeAnim,highligtedAnim,selectedAnim,inactiveAnim);
        state = button_state.active;

    }
    public void inActive(){
        activeAndInactive(inactiveAnim,highligtedAnim,selectedAnim,activeAnim);
        state = button_state.inactive;
        
    }
    public void select(){
        activeAndInactive(selectedAnim,highligtedAnim,activeAnim,inactiveAnim);
        state = button_state.selected;

    }
    public void highlight(){
        activeAndInactive(highligtedAnim,selectedAnim,activeAnim,inactiveAnim);
        state = button_state.highlighted;
    }


    public bool isHighlighted(){
        return state == button_state.highlighted;
    }
    public bool isSelected(){
        return state == button_state.selected;
    }
    public bool isActive(){
        return state == button_state.active;
    }
    public bool isInactive(){
        return state == button_state.inactive;
    }
    

    // Update is called once per frame
    void Update()
    {
        
    }
}
