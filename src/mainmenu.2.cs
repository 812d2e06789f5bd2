/*
 * On start, slides btnTest to x -1.41, then scales it to unit size once the move ends.
 */
using UnityEngine;

public class mainmenu : MonoBehaviour {

    public GameObject btnTest;

	void Start () {
        iTween.MoveTo(btnTest, iTween.Hash("x", -1.41f,"time", 2f, "easeType", iTween.EaseType.easeOutBack, "oncomplete", "completed",
            "oncompletetarget", gameObject));
    }

    /// <summary>
    /// iTween calls this through the oncomplete name, so renaming it stops the scale step.
    /// </summary>
    public void completed()
    {
        iTween.ScaleTo(btnTest, iTween.Hash("x", 1f, "y", 1f, "z", 1f, "time", 2f, "easeType", iTween.EaseType.easeOutBack));
    }

    private void Play(int i)
    {
        Debug.Log("Hello Zombiez"+i);
    }

	void Update () {
	}



}
