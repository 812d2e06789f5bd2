/*
 * Places every active bus at a randomly chosen entry of Positions, copying its local position and
 * rotation, and nothing happens unless randomPosition is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PositionManager : MonoBehaviour {
    public Transform[] Positions;
    public GameObject[] Bus;
    public bool randomPosition;
	// Use this for initialization
	void Start () {
        if (!randomPosition)
        { return; }
        foreach (GameObject temp in Bus)
        {
            if (temp.gameObject.activeSelf)
            {
               // Random.Range with ints excludes the upper bound, so indices run 0 to Length-1,
               // and picks are independent, so two buses can share one spot.
               Transform newTransforms = Positions[Random.Range(0, Positions.Length)];
                temp.transform.localPosition = newTransforms.localPosition;
                temp.transform.localRotation = newTransforms.localRotation;

            }
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    IEnumerator WaitForActivation()
    {
        // Same placement as Start, run after a 0.1 second delay.
        yield return new WaitForSeconds(0.1f);
        foreach(GameObject temp in Bus)
        {
            if (temp.gameObject.activeSelf)
            {
                Transform newTransforms = Positions[Random.Range(0, Positions.Length)];
                temp.transform.localPosition = newTransforms.localPosition;
                temp.transform.localRotation = newTransforms.localRotation;

            }
        }

    }
}
