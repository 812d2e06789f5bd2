using UnityEngine;

public class LevelController : MonoBehaviour {
    // Use this for initialization
    void Start () {
        int currentLevel = GameStateManager.instance.GetCurrentLevel();

        // Children are ordered by level, so level 1 is child 0. A level of 0 (never set) throws
        // here.
        transform.GetChild(currentLevel-1).gameObject.SetActive(true);

		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
