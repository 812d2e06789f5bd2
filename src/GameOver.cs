using UnityEngine;

public class GameOver : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

        
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Any collision ends the game except one with an object tagged "cars".
    /// </summary>
    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag != "cars")
        {
            EventRelay.notification(GameState.GameOver, this);

        }

    }
    
}
