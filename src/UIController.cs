/*
 * Listens for game events on EventRelay and shows the matching win, fail, final or pause panel.
 * Showing a panel hides the gameplay canvas and child 1, then slides the panel to the local origin
 * with iTween, either at once or after a four-second delay. Fail and pause panels also freeze time
 * and mute audio shortly after they appear, and the button overrides restore time scale and show
 * ads before calling the base actions.
 */
using UnityEngine;
using System.Collections;

public class UIController : ButtonFunctions {

	/// <summary>
	/// Panel currently on screen; DisablePnl hides it after a slide-out.
	/// </summary>
	private GameObject pnl;
	public GameObject failPnl;
    public GameObject failWithTime;
	public GameObject winPnl;
	public GameObject FinalLevel;
	public GameObject finalAnimation;
	public GameObject RccCamera;
	public GameObject pickNdropAnimation;
	public GameObject RescueAnimation;
	public GameObject loadingAnimation;
	public GameObject UnloadAnimation;
	/// <summary>
	/// Kept so Resume can stop the freeze coroutine that Pause started.
	/// </summary>
	IEnumerator pauseWait;

	public Canvas RccCanvase;

    // Use this for initialization
    void Start () {
		EventRelay.hander += EventRelay_hander;

		Debug.Log ("current level is:   "+ GameStateManager.instance.GetCurrentLevel ());
	}

	/// <summary>
	/// Rescue and unlisted states do nothing; none uses the win path with an immediate slide.
	/// </summary>
	void EventRelay_hander (GameState gs, MonoBehaviour Sender)
	{
		switch (gs) {
		case  GameState.GameOver:
			GameOver ();
			break;
		case GameState.GameCompleteWithDrop:
			levelComplete();
			UnloadAnimation.gameObject.SetActive (true);
			break;
		case GameState.GameCompleteWithPick:
			levelComplete();
			loadingAnimation.gameObject.SetActive (true);
			break;
		case GameState.Rescue:
			break;
		case GameState.timeOver:
			GameOverWithTime ();
			break;
		case GameState.GameCompleteWithPickAndDrop:
			levelComplete ();
			pickNdropAnimation.gameObject.SetActive (true);
			break;
			
			case GameState.finalLevel:
			AlllevelComplete ();
			break;
		case GameState.GameCompleteWithRescue:
			levelComplete ();
			RescueAnimation.gameObject.SetActive (true);
			break;
		case GameState.none:
			levelCompleteboat ();
			break;
		default:
			break;
		}
	}
		
	/// <summary>
	/// Records completion, then shows winPnl and slides it in after the delay; nothing is shown if
	/// winPnl is unassigned.
	/// </summary>
	void levelComplete(){
		AudioListener.volume = 1f;

		Debug.Log("Game Complete UI");
		GameStateManager.instance.LevelCompete();
		if (winPnl != null) {
			pnl = winPnl;
			winPnl.gameObject.SetActive (true);
			DeActivate ();
			RccCamera.gameObject.SetActive (false);
			inPnlAnimation (pnl);
		}

	}
	void levelCompleteboat(){
		AudioListener.volume = 1f;

		Debug.Log("Game Complete UI");
		GameStateManager.instance.LevelCompete();
		if (winPnl != null) {
			pnl = winPnl;
			winPnl.gameObject.SetActive (true);
			DeActivate ();
			RccCamera.gameObject.SetActive (false);
			inPnlAnimation (pnl, true);
		}
		
	}

	/// <summary>
	/// Unlike the other win paths, this one mutes audio and also starts finalAnimation.
	/// </summary>
	void AlllevelComplete(){
		AudioListener.volume = 0f;

		Debug.Log("Game Complete UI");
		GameStateManager.instance.LevelCompete();
		if (FinalLevel != null) {
			pnl = FinalLevel;
			FinalLevel.gameObject.SetActive (true);
			DeActivate ();
			RccCamera.gameObject.SetActive (false);
			finalAnimation.gameObject.SetActive (true);
			inPnlAnimation (pnl);
		}
		
	}

	/// <summary>
	/// The panel slides in at once, then waitForAnimation mutes audio and sets time scale to 0.
	/// </summary>
	void GameOver(){

		if (failPnl != null) {
			pnl = failPnl;
			failPnl.gameObject.SetActive (true);
			DeActivate ();

			inPnlAnimation (pnl, true);
			StartCoroutine (waitForAnimation ());
		}
	}

    void GameOverWithTime()
    {
		AudioListener.volume = 0f;

        if (failWithTime != null)
        {
           
            pnl = failWithTime;
            failWithTime.gameObject.SetActive(true);
            DeActivate();

            inPnlAnimation(pnl, true);
			StartCoroutine (waitForAnimation ());
        }
    }
	public override void Pause(){
		AudioListener.volume = 0f;
		DeActivate ();
		// Child 2 is used as the pause panel, the same child Resume slides out.
		pnl = this.transform.GetChild (2).gameObject;
		pnl.SetActive (true);

		inPnlAnimation (pnl, true);
		StartCoroutine (pauseWait = waitForAnimation ());
	}

	public override void Reset(){
		TsAdsManager.ShowUnityAd();
		Time.timeScale = 1f;
		base.Reset ();
	}

	/// <summary>
	/// Stopping the stored coroutine first keeps a pending freeze from setting time scale back to 0
	/// after resuming.
	/// </summary>
	public override void Resume(){
		StopCoroutine (pauseWait);
		AudioListener.volume = 1f;
		Debug.Log ("up");
		Time.timeScale = 1f;
		outPnlAnimation (this.transform.GetChild (2).gameObject);
		ActivePnl ();
		

	}

	void inPnlAnimation(GameObject go){
		StartCoroutine (waitforComplete (go));

	}

	/// <summary>
	/// This overload slides the panel in with no delay.
	/// </summary>
	void inPnlAnimation(GameObject go, bool p){
		iTween.MoveTo (go, iTween.Hash ("x", 0f, "y", 0f, "time", 0.5f, "islocal", true));

	}

	/// <summary>
	/// Waits four seconds before the half-second slide to the local origin.
	/// </summary>
	IEnumerator waitforComplete(GameObject go){
		yield return new WaitForSeconds (4f);
		iTween.MoveTo (go, iTween.Hash ("x", 0f, "y", 0f, "time", 0.5f, "islocal", true));
	}

	void outPnlAnimation(GameObject go){
		// Slides to local x -10, then DisablePnl is called on this object to hide pnl.
		iTween.MoveTo (go, iTween.Hash ("x", -10, "time", 0.5f, "islocal", true, "oncomplete", "DisablePnl", "oncompletetarget", this.gameObject));
	}

	void DisablePnl(){ if (pnl != null) {
			pnl.gameObject.SetActive (false); } }

    public override void GotoHome()
    {
		TsAdsManager.ShowAdmobInterstitial();
		Time.timeScale = 1f;
        base.GotoHome();
    }

	public override void BtnNext()
	{
		TsAdsManager.ShowChartboost();
		base.BtnNext ();
	}

	/// <summary>
	/// Waits 0.6 seconds, longer than the 0.5-second slide-in, before muting and freezing time.
	/// </summary>
	IEnumerator waitForAnimation(){

		yield return new  WaitForSeconds (0.6f);

		AudioListener.volume = 0f;


		Time.timeScale = 0f;

	}

	/// <summary>
	/// Shows the gameplay canvas and child 1 together; DeActivate hides the same pair.
	/// </summary>
	void ActivePnl(){
		RccCanvase.gameObject.SetActive (true);
		transform.GetChild (1).gameObject.SetActive (true);

	}

	void DeActivate(){
		RccCanvase.gameObject.SetActive (false);
		transform.GetChild (1).gameObject.SetActive (false);
	}

	protected void OnDestroy(){
		EventRelay.hander -= EventRelay_hander;
	}
}
