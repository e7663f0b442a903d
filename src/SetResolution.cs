/*
 * Holds a private helper that switches the screen to 1024 by 600 full screen.
 */
using UnityEngine;

public class SetResolution : MonoBehaviour {

	void Start ()
	{
	}

	void Update ()
	{
	}

	void setResolution ()
	{
		Screen.SetResolution (1024, 600, true);
	}
}
