/// <summary>
/// Base input source for a GamePlayer in which every virtual query returns a neutral default: id
/// -1, axis 0, buttons false, and touch false at the zero vector. Subclasses override only what
/// their device supports, and CurrentPlayer simply wraps the public currentPlayer field.
/// </summary>
public class GameInput{
	public GamePlayer currentPlayer;

	public GamePlayer CurrentPlayer{
		get{ return currentPlayer;}
		set{ currentPlayer = value;}
	}

	public virtual int GetId(){
		return -1;
	}

	public virtual float GetAxis(string axisID){
		return 0f;
	}

	public virtual void SetColor(UnityEngine.Color color){
	}

	public virtual void SetVibration(float leftMotorLevel, float rightMotorLevel, float leftMotorDuration, float rightMotorDuration){		
	}

	public virtual bool GetButton(string actionName){
		return false;
	}

	public virtual bool GetButtonDown(string actionName){
		return false;
	}

	public virtual bool GetButtonUp(string actionName){
		return false;	
	}

	public virtual bool GetTouchPosition(int touchIdx, out UnityEngine.Vector2 touchPosition){		
		touchPosition = UnityEngine.Vector2.zero;
		return false;
	}

	public virtual void Update(){
	}
}
