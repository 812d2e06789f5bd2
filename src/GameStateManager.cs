/*
 * Lazily created singleton that keeps level progress and the sound setting in PlayerPrefs and
 * holds a per-level time table.
 */
using UnityEngine;

public class GameStateManager
{
    /// <summary>
    /// Nine entries read by getTime with the raw index, so valid indices are 0 to 8.
    /// </summary>
    float[] lvlTime = new float[] { 200, 200, 170, 170,170, 170, 150, 290, 250 };
    const string Sound = "Sound";
    const string currentLevel = "cLevel";
    const string levelsCompletes = "levelComp";
    static GameStateManager GSM;
    private GameStateManager()
    {

    }
    public static GameStateManager instance
    {
        get
        {
            if (GSM == null)
            {
                return GSM = new GameStateManager();

            }
            return GSM;
        }
    }
    public void LevelCompete()
    {
        // Only raises the saved record: replaying level 2 after completing 4 leaves 4 stored.
        if (GetCurrentLevel() >= GetCompletedLevel())
        {
            Debug.Log("level Saved: " + GetCurrentLevel());
            PlayerPrefs.SetInt(levelsCompletes, GetCurrentLevel());
        }
        else
        {
            Debug.Log("level alrady Saved");
        }

    }
    public int GetCompletedLevel()
    {
        return PlayerPrefs.GetInt(levelsCompletes);
    }
    public void CurrentLevel(int cLevel)
    {
        
        PlayerPrefs.SetInt(currentLevel, cLevel);
    }
    public int GetCurrentLevel()
    {
        return PlayerPrefs.GetInt(currentLevel);
    }

    public void SoundOn()
    {
        PlayerPrefs.SetInt(Sound, 0);
    }
    public void SoundOff()
    {
        PlayerPrefs.SetInt(Sound, 1);
    }
    /// <summary>
    /// Stored 0 means on and 1 off, so an unset key, which PlayerPrefs reads as 0, counts as sound
    /// on.
    /// </summary>
    public bool GetSoundState()
    {
        if (PlayerPrefs.GetInt(Sound) == 0)
        {
            return true;
        }
        return false;
    }
    public float getTime(int i)
    {
        return lvlTime[i];
    }
}
