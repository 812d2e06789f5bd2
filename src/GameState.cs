/*
 * Lists game outcomes and control states: timeStop is 6, so load becomes 7 and Rescue 12.
 */
using UnityEngine;

public enum GameState
{
    GameOver = 0,
    GameCompleteWithPickAndDrop = 1,
    GameCompleteWithDrop = 2,
    GameCompleteWithPick = 3,
    GameCompleteWithRescue = 4,
    timeOver = 5, // time over
    timeStop = 6, // stop timer
    load,
    unload,
    noAnimation,
    finalLevel,
    none,
    Rescue
}
