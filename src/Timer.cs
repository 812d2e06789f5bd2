/*
 * Counts the level's time limit down each frame, shows it as MM:SS and raises timeOver once it
 * runs out.
 */
using UnityEngine;

public class Timer : MonoBehaviour {
    public tk2dTextMesh time;
    public float totalMints;
    private bool isGameOver;
    int mint;
    int sec;
	// Use this for initialization
	void Start () {
        // The value is decremented by frame time and divided by 60 for minutes, so it is held in
        // seconds.
        totalMints = GameStateManager.instance.getTime(GameStateManager.instance.GetCurrentLevel());
	}
	
	// Update is called once per frame
	void Update () {
        if(!isGameOver)
            timerFunction();
	}

    public void timerFunction()
    {
        totalMints -= Time.deltaTime;

        // On crossing zero the display shows 00:00, timeOver is sent once, and isGameOver stops
        // further countdown.
        if (totalMints < 0)
        {
            mint = 0;
            sec = 0;
            time.text = string.Format("{0:00}:{1:00}", mint, sec);
            EventRelay.notification(GameState.timeOver, this);
            isGameOver = true;
            return;
        }

        // For example 125.7 seconds gives mint 2 and sec 5, shown as "02:05".
        mint = Mathf.FloorToInt(totalMints / 60);
        sec = Mathf.FloorToInt(totalMints % 60);
        time.text = string.Format("{0:00}:{1:00}", mint, sec);
    }
}
