using UnityEngine;

public class FPSUnlock : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Requests 60 frames per second instead of the platform default.
		Application.targetFrameRate = 60;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
