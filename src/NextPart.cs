/*
 * Checkpoint trigger for the truck: on entry it holds the truck kinematic, mutes audio, activates
 * the next part, and hides the guide arrow, its map icon and the listed objects, then releases
 * everything either at once or after an optional eight-second animation. Release disables this
 * trigger's box collider, restores the objects and audio, and broadcasts the configured state
 * through EventRelay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NextPart : MonoBehaviour {
    public GameObject nextPart;
    public GameObject arrow;
    Rigidbody _rigBodyHead;
    Rigidbody _rigBodyTrailer;
    public GameState gs;
    public GameObject[] obj;
    public GameObject Animation;

    // Use this for initialization
	void Start () {
        // Camera looks at this checkpoint from its first frame.
        LookAt.transformToLook=this.gameObject.transform;
    }

    // Update is called once per frame
    void Update () {
		
	}
    protected void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<TruckController>() != null)
        {
            Debug.Log(other.gameObject.name);
            if (other.gameObject.GetComponent<TruckController>())
            {
                _rigBodyHead = other.gameObject.GetComponent<TruckController>().rig;
                // Kinematic keeps physics from moving the truck until release.
                _rigBodyHead.isKinematic = true;
                AudioListener.volume = 0;
                nextPart.SetActive(true);

                arrow.gameObject.SetActive(false);
                arrow.transform.GetChild(0).gameObject.GetComponent<KGFMapIcon>().SetVisibility(false);

                InActiveObject();
                
                
                if (Animation != null && Animation.gameObject)
                {
                    Animation.gameObject.SetActive(true);
                    StartCoroutine(WaitForAnimation());
                }
                else
                {
                    // Disabling the collider keeps a second entry from re-running the sequence.
                    gameObject.GetComponent<BoxCollider>().enabled = false;
                    _rigBodyHead.isKinematic = false;
                    AudioListener.volume = 1;
                    EventRelay.notification(gs, this);
                    ActiveObject();
                }
            }

        }
    }
    IEnumerator WaitForAnimation()
    {
        // After eight seconds the truck is released only if a rigidbody was captured, and the
        // camera then switches to the next part.
        yield return new WaitForSeconds(8f);
        if (_rigBodyHead!=null)
        {
            LookAt.transformToLook = nextPart.gameObject.transform;
            gameObject.GetComponent<BoxCollider>().enabled = false;
            ActiveObject();
            AudioListener.volume = 1;
            _rigBodyHead.isKinematic = false;
            EventRelay.notification(gs, this);
            if (Animation.gameObject)
            {
                Animation.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// InActiveObject and ActiveObject toggle every entry of obj together.
    /// </summary>
    void InActiveObject()
    {
        foreach (GameObject temp in obj)
        {
            temp.gameObject.SetActive(false);
        }
    }
    void ActiveObject()
    {
        foreach (GameObject temp in obj)
        {
            temp.gameObject.SetActive(true);
           
        }
    }
}
