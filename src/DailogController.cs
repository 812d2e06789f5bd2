using UnityEngine;

public class DailogController : MonoBehaviour
{

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	/// <summary>
	/// All audio is muted while this dialog is active and restored to full when it is hidden.
	/// </summary>
	protected void OnEnable()
	{
		AudioListener.volume = 0;
	}
	protected void OnDisable()
	{
		AudioListener.volume = 1;
	}
}
