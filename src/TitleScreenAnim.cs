/*
 * Plays the title intro once at start. One title bounces down to a fixed spot after a 0.25 second
 * delay. Then, 0.6 seconds in, the other title swaps to its second frame and shakes.
 */
using UnityEngine;
using System.Collections;

public class TitleScreenAnim : MonoBehaviour {

	public GameObject smashTitle;
	public GameObject crusadersTitle;
	public Sprite crusadersFrame2;

	void Start () {
		StartCoroutine(TitleAnimation ());
	}
	
	IEnumerator TitleAnimation ()
	{
		iTween.MoveTo(smashTitle, iTween.Hash("position", new Vector3(0.12f, 3.1f, 0f), "delay", 0.25f, "time", 1f, "oncomplete", "onCompleteFromiTween", "easetype", iTween.EaseType.easeOutBounce));
		// The wait is counted from when the move is started, so the swap happens partway through
		// the 0.25 second delay and 1 second move.
		yield return new WaitForSeconds(0.6f);
		crusadersTitle.gameObject.GetComponent<SpriteRenderer>().sprite = crusadersFrame2;
		iTween.ShakeRotation(crusadersTitle, iTween.Hash("amount", new Vector3(0.0f, 0.0f, 2f), "time", 0.5f, "oncomplete", "onCompleteFromiTween", "easetype", iTween.EaseType.easeInOutExpo));
	}
	
	void Update () {
	
	}
}
