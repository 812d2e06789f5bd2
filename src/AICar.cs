/*
 * Logs a message whenever another collider enters this object's trigger.
 */
using UnityEngine;

public class AICar : MonoBehaviour
{
    void Start()
    {

    }


    void Update()
    {

    }
    void OnTriggerEnter(Collider other)
    {
        Debug.Log("Car Collide");
    }
}
