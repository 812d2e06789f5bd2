/*
 * Holds the truck and trailer rigidbodies, points the map system at the truck and reacts to game
 * events. A load event activates the seeds object, and hitting a rock-tagged object raises
 * GameOver.
 */
using UnityEngine;
using System.Collections;

public class TruckController : MonoBehaviour {
	 public Rigidbody _rigidbody;
	public Rigidbody _TrailerRigidBody;
	public Rigidbody rig
	{ get{return  _rigidbody;}}
    public KGFMapSystem kgs;

	public GameObject seeds;

    public Rigidbody trailerRig
    { get { return _TrailerRigidBody; } }

	private GameState gs;

	public KGFMapIcon icon;
	// Use this for initialization
	void Start () {

		// The map target is set 0.3 seconds after Start rather than immediately.
		StartCoroutine (setMap());

		// Paired with the unsubscribe in OnDestroy, so the handler is not left on the relay after
		// this object is gone.
		EventRelay.hander += EventRelay_hander;
	}

	void OnDisable(){
		// Hides the truck's map icon whenever this object is disabled.
		icon.SetVisibility (false);
	}

	void EventRelay_hander (GameState gs, MonoBehaviour Sender)
	{
		switch (gs) {
		case GameState.load:
			Debug.Log ("event called");
			if (seeds != null) {
				Debug.Log ("active object");
				seeds.gameObject.SetActive (true);
			}
			break;

		default:
			break;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	IEnumerator setMap()
	{
	 yield return new WaitForSeconds(0.3f);
     kgs.SetTarget(this.gameObject);
	}
	void OnDestroy(){
		EventRelay.hander -= EventRelay_hander;
	}
	void OnCollisionEnter(Collision other)
	{
		if (other.gameObject.tag == "rock") {
			EventRelay.notification (GameState.GameOver, this);
		}
	}
}
