/*
 * Static broadcast hub: any sender passes a GameState to every subscriber of the shared event.
 */
using UnityEngine;

public class EventRelay
{
    public delegate void eventAction(GameState gs, MonoBehaviour Sender);
    public static event eventAction hander;

    public static void notification(GameState gs, MonoBehaviour sender)
    {
        hander(gs, sender);
    }
}
