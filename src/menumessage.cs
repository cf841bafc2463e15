/*
 * Runs a confirmation popup with Cancel and Accept buttons for every connected Rewired player.
 * OnEnable records which entry in Menus is active, hides it and TabSelect, and highlights the
 * default button. OnDisable and the Select handlers restore them and re-enable any behaviour set
 * aside by deactivateComponent. Input is ignored for inputDelay seconds after each enable. Closing
 * either plays appearAnim backwards, with OnRewind deactivating the object, or calls
 * SetActive(false) directly.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Rewired;

public class menumessage : MonoBehaviour {

	public controllersManager controllersMan;

	public GameObject TabSelect;
	public GameObject[] Menus;
	public int selectedMenu;

	public buttonMenu Cancel;
	public buttonMenu Accept;
	public Text text;
	public DOTweenAnimation appearAnim;

	public float inputDelay = 0.7f;
	public float inputDelayCounter;

	public bool defaultIsCancel = true;

	//second text
	public Text text2;

	public bool appearSound = true;

	public MonoBehaviour behaviour;

	public bool haveAcceptAnimation;

	void OnEnable () {
		inputDelayCounter = 0;
		// The last active entry wins. If none is active, selectedMenu keeps its previous value,
		// which starts at 0.
		for (int i = 0; i < Menus.Length; i++) {
			if(Menus[i].activeInHierarchy){
				selectedMenu = i;
			}
		}
		if (Menus.Length > 0){
			Menus[selectedMenu].SetActive(false);
		}
		if (TabSelect!=null){
			TabSelect.SetActive (false);
		}
		if (appearSound){
			EventManager.TriggerEvent ("confirmPopupAppear",EventManager.Instance.GetEventData(null,0,Vector3.zero,null,string.Empty,0f,null));
		}
		// Highlights the default button and marks the other as active. If the default is null, the
		// other one is highlighted instead.
		if (defaultIsCancel){
			if (Cancel!=null){
				Cancel.highlight ();
				if (Accept!=null){
					Accept.active ();
				}
			} else if (Accept!=null){
				Accept.highlight ();
				if (Cancel!=null){
					Cancel.active ();
				}
			}
		} else {
			if (Accept!=null){
				Accept.highlight ();
				if (Cancel!=null){
					Cancel.active ();
				}
			} else if (Cancel!=null){
				Cancel.highlight ();
				if (Accept!=null){
					Accept.active ();
				}
			}
		}
	}

	public void OnDisable () {
		if (Menus.Length > 0){
			Menus[selectedMenu].SetActive(true);
		}
		if (TabSelect!=null){
			TabSelect.SetActive (true);
		}
		if (behaviour!=null){
			behaviour.enabled = true;
		}
		if (appearAnim){
			appearAnim.DOPlayBackwards ();
		} else {
			gameObject.SetActive (false);
		}
	}

	public void deactivateComponent (MonoBehaviour obj) {
		obj.enabled = false;
		behaviour = obj;
	}

	public void setText(string strtext){
		text.text = strtext;
	}
	public void setSecondText(string strtext){
		text2.text = strtext;
	}

	public void OnRewind () {
		gameObject.SetActive (false);
	}

	void Update () {
		if (inputDelayCounter < inputDelay){
			inputDelayCounter += Time.deltaTime;
		} else {
			// Polls players 0 to connectedCount-1 each frame, so any of them can answer the popup.
			for (int i = 0; i < controllersMan.connectedCount; i++) {
				Player p = ReInput.players.GetPlayer(i);

				if (p.GetButtonDown ("Select")){
					// Only the highlighted button reacts. Both branches restore menus, tab and
					// behaviour directly, because with appearAnim set the object is not disabled
					// at this point and OnDisable has not run.
					if (Cancel!=null && Cancel.isHighlighted()==true){
						if (appearAnim){
							appearAnim.DOPlayBackwards ();
						} else {
							gameObject.SetActive (false);
						}
						if (Menus.Length > 0){
							Menus[selectedMenu].SetActive(true);
						}
						if (TabSelect!=null){
							TabSelect.SetActive (true);
						}
						if (behaviour!=null){
							behaviour.enabled = true;
						}
						EventManager.TriggerEvent ("confirmPopupCancel",EventManager.Instance.GetEventData(null,0,Vector3.zero,null,string.Empty,0f,null));
					} else if (Accept!=null && Accept.isHighlighted()==true){
						if (Menus.Length > 0){
							Menus[selectedMenu].SetActive(true);
						}
						if (TabSelect!=null){
							TabSelect.SetActive (true);
						}
						if (behaviour!=null){
							behaviour.enabled = true;
						}
						// With haveAcceptAnimation set, neither close path runs, so the popup
						// stays enabled after Accept.DoAction.
						if (appearAnim && !haveAcceptAnimation){
							appearAnim.DOPlayBackwards ();
						} else if (!haveAcceptAnimation){
							gameObject.SetActive (false);
						}
						EventManager.TriggerEvent ("confirmPopupAccept",EventManager.Instance.GetEventData(null,0,Vector3.zero,null,string.Empty,0f,null));
						Accept.DoAction ();
					}
				}

				// UIRight moves the highlight to Cancel and UILeft moves it to Accept. The change
				// event fires only when the button being highlighted exists.
				if (p.GetButtonDown ("UIRight")){
					if(Cancel!=null){
						Cancel.highlight ();
						EventManager.TriggerEvent ("confirmPopupChange",EventManager.Instance.GetEventData(null,0,Vector3.zero,null,string.Empty,0f,null));
					}
					if(Accept!=null){
						Accept.active ();
					}
				}

				if (p.GetButtonDown ("UILeft")){
					if(Accept!=null){
						Accept.highlight ();
						EventManager.TriggerEvent ("confirmPopupChange",EventManager.Instance.GetEventData(null,0,Vector3.zero,null,string.Empty,0f,null));
					}
					if(Cancel!=null){
						Cancel.active ();
					}
				}
			}
		}
	}
}
