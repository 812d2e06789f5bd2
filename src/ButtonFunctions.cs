/*
 * Base for UI button handlers: opens links, quits, toggles sound through GameStateManager, reloads
 * scenes and advances levels, while subclasses override single actions.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class ButtonFunctions : MonoBehaviour
{
    public virtual void OpenUrl()
    {
        Application.OpenURL(string.Empty);
    }
    public virtual void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }

    public virtual void exitGame()
    {
        Application.Quit();
    }

    public virtual void Sound()
    {
        // Flips the stored sound flag, then reads it back so the listener volume always matches
        // what was just saved.
        if (GameStateManager.instance.GetSoundState()) GameStateManager.instance.SoundOff(); else GameStateManager.instance.SoundOn();
        AudioListener.volume = GameStateManager.instance.GetSoundState() ? 1 : 0;
    }
    public virtual void Pause()
    {


    }
    public virtual void Resume()
    {


    }
    public virtual void Reset()
    {
        SceneManager.LoadScene(2);
    }
    public virtual void BtnNext()
    {
        Time.timeScale = 1;
        // Level 8 is the last: Next wraps it to level 1, otherwise level 5 becomes 6, and the same
        // scene is then reloaded to start it.
        if (GameStateManager.instance.GetCurrentLevel() == 8)
        {
            GameStateManager.instance.CurrentLevel(1);
        }
        else
        {
            GameStateManager.instance.CurrentLevel(GameStateManager.instance.GetCurrentLevel() + 1);
        }
       
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        
    }
    public virtual void GotoHome()
    {
        SceneStateMechaine.switchScene("mainMenu");
    }
}
