using UnityEngine;

public class PlayerManager : MonoBehaviour {
    public GameObject[] players;
	// Use this for initialization
	void Start () {
        int level = GameStateManager.instance.GetCurrentLevel();
        // Levels 3, 6 and 8 use the second player and all others use the first, so both must start
        // active.
        if (level == 3 ||level == 6 || level == 8)
        {
            players[0].gameObject.SetActive(false);
        }
        else
        {
            players[1].gameObject.SetActive(false);
        }
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
