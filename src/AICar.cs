using UnityEngine;

/// <summary>
/// Only the trigger message is logged; this script has no other behaviour.
/// </summary>
public class AICar : MonoBehaviour
{
    public AICar()
    {
    }

    void Start()
    {

    }


    void Update()
    {

    }
    void OnTiggerEnter(Collider other)
    {
        Debug.Log("Car Collide");
    }
}
