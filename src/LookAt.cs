using UnityEngine;

public class LookAt : MonoBehaviour {
    /// <summary>
    /// Shared target for every LookAt, set by checkpoints and the level goal. When it is null,
    /// rotation is left alone.
    /// </summary>
    public static Transform transformToLook { get; set; }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        if (transformToLook != null)
        {          
            transform.LookAt(transformToLook);
        }
      

    }
}
