/*
 * Shows the story panel for the current level and hides the gameplay canvas until the OK button
 * slides the story away.
 */
using UnityEngine;

public class StroyController : MonoBehaviour {
	public Canvas RccCanvase;
	public GameObject mainPnl;

	// Use this for initialization
	void Start () {
		RccCanvase.gameObject.SetActive (false);
	
       int level = GameStateManager.instance.GetCurrentLevel ();
		Debug.Log ("Story :" +level);
		// Level 1 shows child 0, so level must be at least 1 and not more than the number of
		// children.
		this.gameObject.transform.GetChild (level-1).gameObject.SetActive (true);
	
	}
	

	public void btnOK(){

		// After the one-second slide, DisablePnl on this object hides the story and shows the
		// gameplay canvas and main panel.
		iTween.MoveTo (this.gameObject, iTween.Hash ("x", 10, "time", 1f, "islocal", true, "oncomplete", "DisablePnl", "oncompletetarget", this.gameObject));
	}

	void DisablePnl(){ 
		this.gameObject.SetActive (false);
		RccCanvase.gameObject.SetActive (true);
		mainPnl.gameObject.SetActive (true);}
}
