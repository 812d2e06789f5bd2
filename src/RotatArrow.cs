using UnityEngine;

public class RotatArrow : MonoBehaviour {
	float rotatingFactor;
	// Use this for initialization
	void Start () {

		rotatingFactor = 50f;

	}
	
	// Update is called once per frame
	void Update () {
		// Spins about the Y axis at 50 degrees per second regardless of frame rate.
		gameObject.transform.Rotate(new Vector3(0, Time.deltaTime * rotatingFactor, 0));
	}
}
