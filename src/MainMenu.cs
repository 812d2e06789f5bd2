/*
 * Main menu screen: slides button, level and exit panels with iTween, hides one child per
 * completed level and gates level selection on saved progress before loading gameplay. The Escape
 * key backs out of the level panel or, from the main buttons, opens the exit prompt, which btnNo
 * closes again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : ButtonFunctions
{
    public GameObject buttonPnl;

    public GameObject levelPnl;
    public GameObject exitPnl;
    /// <summary>
    /// True while the level panel is slid in, and Escape uses it to choose which panel to close.
    /// </summary>
    bool btnPlayPressed = false;

    // Use this for initialization
    protected void Start()
    {
        Time.timeScale = 1;
        StartCoroutine(btnAnimation());
        unlockLevel();
    }
    #region Button Callback
    public void Play()
    {
        btnPlayPressed = !btnPlayPressed;
        iTween.MoveTo(levelPnl, iTween.Hash("x", 0, "time", 0.6f, "easeType", iTween.EaseType.easeOutBack));
    }
    protected void testbtn()
    {
        Debug.Log("BTN CLICK");
    }
    #endregion

    // Update is called once per frame
    protected void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (btnPlayPressed)
            {
                btnPlayPressed = !btnPlayPressed;
                iTween.MoveTo(levelPnl, iTween.Hash("x", 8.39f, "time", 0.6f, "easeType", iTween.EaseType.easeOutBack));
            }
            else
            {
                iTween.MoveTo(buttonPnl, iTween.Hash("y", -3.3, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
                iTween.MoveTo(exitPnl, iTween.Hash("x", 0, "time", 0.6f, "easeType", iTween.EaseType.easeOutBack));
            }
        }

    }

    public void LevelSelected(int i)
    {
        Debug.Log("level Selected: " + i);
        Debug.Log("pp value :" + GameStateManager.instance.GetCompletedLevel());
        // A level is open if it is at most one past the completed record: with 2 completed, level
        // 3 loads and level 4 returns.
        if (i - 1 > GameStateManager.instance.GetCompletedLevel() && i > 0)
        {
            return;
        }
        TsAdsManager.ShowAdmobInterstitial();
        GameStateManager.instance.CurrentLevel(i);
        SceneStateMechaine.switchScene("GamePlay");

    }
    void unlockLevel()
    {
      int completed =  GameStateManager.instance.GetCompletedLevel();
        Debug.Log(completed);
        // With 2 completed, children 10 and 11 of child 2 are deactivated.
        for (int i=0; i < completed; i++ )
        {
            transform.GetChild(2).transform.GetChild(10+i).gameObject.SetActive(false);
        }
    }
    public override void OpenUrl()
    {
        TsAdsManager.RateUs();
    }
    IEnumerator btnAnimation()
    {
        // Starts the slide only after the first frame has ended.
        yield return new WaitForEndOfFrame();
        iTween.MoveTo(buttonPnl, iTween.Hash("y", -0.99, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));
    }
    public override void exitGame()
    {
        base.exitGame();
    }
    public void btnNo()
    {
        Debug.Log("no pressed");
        // Reverses the Escape prompt: the exit panel slides out and the buttons return to the same
        // height btnAnimation uses.
        iTween.MoveTo(exitPnl, iTween.Hash("x", 8.39f, "time", 0.6f, "easeType", iTween.EaseType.easeOutBack));
        iTween.MoveTo(buttonPnl, iTween.Hash("y", -0.99, "time", 0.5f, "easetype", iTween.EaseType.easeInBack));

    }


}
