/*
 * On Awake, shows either the swipe hint or the left and right hints, based on the game manager's
 * swipe setting. This needs the game manager instance to be set before this object awakes.
 */
using UnityEngine;

public class Tutorial_UI_Script : MonoBehaviour {
	[SerializeField] public GameObject Left;
	[SerializeField] public GameObject Right;
	[SerializeField] public GameObject Swipe;
	bool moveflag = true;

	void Awake ()
	{
		if (Game_Manager_Script.instance.swipe_On)
		{
			Left.SetActive(false);
			Right.SetActive(false);
		}
		else
		{
			Swipe.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update () {
	}
}
