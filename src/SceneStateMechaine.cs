/*
 * Runs a per-frame state machine that loads scenes asynchronously behind a loading canvas with a
 * fill bar. Awake stores the single instance, keeps it alive across scene loads, builds a delegate
 * table indexed by the state enum and queues "mainMenu" as the first scene. Each Update calls the
 * handler for the current state, and each handler moves to the next: reset, prelaod, load, unload,
 * postLoad, ready, then run. The run state waits until the static switchScene sets a different
 * nextScene, which starts the cycle again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using  UnityEngine.UI;
public class SceneStateMechaine : MonoBehaviour {

	public GameObject canvas;
	enum SceneStateEnum
	{
		reset =0,
		prelaod,
		load,
		unload,
		postLoad,
		ready,
		run,
		count
	}
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so switchScene does nothing while no instance exists.
	/// </summary>
	static SceneStateMechaine SSM ;


	AsyncOperation LoadLevel;
	AsyncOperation unLoadResource;

	static string currnetScene ;
	static string nextScene;

	delegate void updateDelegate();
	updateDelegate[] listDelegate;

	SceneStateEnum sState;

	public static void switchScene(string sceneName)
	{
		// Asking for the scene already recorded as current is ignored, so it does not reload.
		if(SSM && currnetScene != sceneName)
		{
			nextScene = sceneName;
		}
	}

	protected void Awake()
	{


		SSM = this;

		DontDestroyOnLoad(gameObject);

		// Sized by the count entry, so each state value before count has exactly one slot.
		listDelegate = new updateDelegate[(int)SceneStateEnum.count];

		listDelegate[(int)SceneStateEnum.reset]			= resetSceneState;
		listDelegate[(int)SceneStateEnum.prelaod]		= preSceneState;
		listDelegate[(int)SceneStateEnum.load]			= loadSceneState;
		listDelegate[(int)SceneStateEnum.unload]		= unLoadSceneState;
		listDelegate[(int)SceneStateEnum.postLoad]		= postLoadSceneState;
		listDelegate[(int)SceneStateEnum.ready]			= readySceneState;
		listDelegate[(int)SceneStateEnum.run]			= runSceneState;
		sState = SceneStateEnum.reset;
		nextScene = "mainMenu";
		


	}
	
	// Update is called once per frame
	protected void Update () {

		if(listDelegate[(int)sState] != null)
			listDelegate[(int)sState]();
	}

	void runSceneState()
	{
		if(currnetScene != nextScene)
			sState = SceneStateEnum.reset;

	}

	void readySceneState()
	{
		System.GC.Collect();
		sState = SceneStateEnum.run;
	}
	void postLoadSceneState()
	{

		// Recording the loaded scene name is what stops runSceneState from restarting the cycle.
		currnetScene = SceneManager.GetActiveScene().name;
		sState = SceneStateEnum.ready;
	}
	void resetSceneState()
	{
		canvas.transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().fillAmount =0;
		System.GC.Collect();
		sState = SceneStateEnum.prelaod;
	}

	void preSceneState()
	{
		
		canvas.gameObject.SetActive(true);

		LoadLevel = SceneManager.LoadSceneAsync(nextScene);
		
		sState = SceneStateEnum.load;
	}

	void loadSceneState()
	{
		// While loading, the bar follows progress; once done it is set full and the canvas is
		// hidden.
		if(LoadLevel.isDone)
		{canvas.transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().fillAmount = 1;
			
			canvas.gameObject.SetActive(false);
			sState = SceneStateEnum.unload;
		}else{
			canvas.transform.GetChild(0).transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().fillAmount = LoadLevel.progress;}
	}
	void unLoadSceneState()
	{
		// The first call starts the asset unload and later calls poll it; clearing the handle lets
		// the next cycle start a fresh unload.
		if(unLoadResource == null)
		{
			unLoadResource = Resources.UnloadUnusedAssets();
		
		}else if(unLoadResource.isDone)
		{
			unLoadResource = null;
			sState = SceneStateEnum.postLoad;
		}
	}

	protected void OnDestroy()
	{

		if(listDelegate != null)
		{
			for(int i = 0 ; i <= listDelegate.Length-1;i++)
				listDelegate[i] = null;
		}
		SSM = null;
	}
}
