/*
 * Finish trigger: when enabled it becomes the camera's look target, and when the player enters it
 * freezes the truck, broadcasts its configured state and hides itself.
 */
using UnityEngine;

public class LevelComplete : MonoBehaviour {
    Rigidbody _rigBodyHead;
    Rigidbody _rigBodyTrailer;
    public GameState gs;
    protected void OnEnable()
    {
        LookAt.transformToLook=this.gameObject.transform;
    }
    // Use this for initialization
    void Start () {
        
    }

    // Update is called once per frame
    void Update () {
		
	}
    protected void OnTriggerEnter(Collider other)
    {

        if (other.gameObject.tag == "Player")
        {
            _rigBodyHead = other.gameObject.GetComponent<TruckController>().rig;
            // Freezing all motion before notifying keeps the truck still for whatever the
            // listeners show.
            _rigBodyHead.constraints = RigidbodyConstraints.FreezeAll;
            EventRelay.notification(gs, this);
            gameObject.SetActive(false);
        }
    }
}
