/*
 * Runs a UI element's entrance, idle loop and on-demand exit or action effects through iTween, set
 * up by inspector integers and vectors. Start records the element's local scale and position. It
 * can hide the element's Image and child Text until delayValue has passed, then starts the idle
 * loop chosen by idleType. Update eases the scale back to the recorded value whenever it differs,
 * except while the pulse idle runs. The exit and action methods work relative to the values
 * recorded in Start, so they rely on Start having run first.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UI_Effects : MonoBehaviour {

	/// <summary>
	/// 1 hides the element and shows it again after delayValue; 2 does the same and also swirls it
	/// up from quarter scale; any other value leaves the element as it is.
	/// </summary>
	public int entranceType;
	/// <summary>
	/// 1 loops a rotation punch, 2 a scale punch and 3 a position punch; any other value starts no
	/// idle loop.
	/// </summary>
	public int idleType;

	private Vector3 thisScale;
	private Vector3 thisPosition;

	public Vector3 targetPosition;
	public Vector3 targetScale;
	public Vector3 targetRotation;

	public float delayValue;
	public float timeValue;

	void Start () {

		// The start scale keeps its z, so the reset in Update matches it; the stored position's z
		// is always 0.
		thisScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
		thisPosition = new Vector3(transform.localPosition.x, transform.localPosition.y);

		// Hide image or text 
		switch (entranceType)  {
		
		case 1:  // Grow, Pop-in
			if (GetComponent<Image>() != null) {
				GetComponent<Image>().enabled = false;
			}
			if (GetComponentInChildren<Text>() != null) {
				GetComponentInChildren<Text>().enabled = false;
			}
			Appear();
			break;
		
		case 2:  // PumpIn, Swirl
			if (GetComponent<Image>() != null) {
				GetComponent<Image>().enabled = false;
			}
			if (GetComponentInChildren<Text>() != null) {
				GetComponentInChildren<Text>().enabled = false;
			}
			StartSwirlIn();
			break;

		default:
			break;
		}

		// Call element idle animation 
		switch (idleType) 
		{
		case 1:
			IdleWobble();
			break;
		case 2:
			IdlePulse();
			break;
		case 3:
			IdleMove();
			break;
		}
	}



	void Update() {

		// Skipped for the pulse idle, whose looping scale punch would otherwise be pulled back
		// toward the start scale every frame.
		if (idleType != 2) 
		{
			if (transform.localScale != thisScale) 
			{
				// Issued on every frame the scale differs, so the PunchScale and swirl scale
				// changes are eased back to the start scale.
				iTween.ScaleTo(gameObject, iTween.Hash("scale", thisScale, "time", 0.35f, "easetype", iTween.EaseType.linear));
			}
		}
	}

	// Entrance Animations / Effects ////
	/// Grow in ////
	public void Appear() {
		StartCoroutine(DelayVisibility());
	}

	// Swirl & Grow In 
	public void StartSwirlIn() {
		StartCoroutine(DelayVisibility());
		// A start scale of (1,1,1) gives (0.25,0.25,1); z is kept, so only width and height grow
		// back.
		targetScale = new Vector3(thisScale.x / 4, thisScale.y / 4, thisScale.z);
		transform.localScale = targetScale;
		// Both tweens wait delayValue, the same wait DelayVisibility uses, so the element appears
		// just as it starts spinning and growing.
		iTween.PunchRotation (gameObject, iTween.Hash("amount", new Vector3(0, 0, 360), "delay", delayValue, "time", 1f, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(gameObject, iTween.Hash("scale", thisScale, "delay", delayValue, "time", 0.25f, "easetype", iTween.EaseType.linear));
	}
	// Delay element visibility for Swirl & Pump, or after animation for Grow Ins
	IEnumerator DelayVisibility() {
		yield return new WaitForSeconds(delayValue);
		if (GetComponent<Image>() != null) {
			GetComponent<Image>().enabled = true;
		}
		if (GetComponentInChildren<Text>() != null) {
			GetComponentInChildren<Text>().enabled = true;
		}
	}


	/// Idle Animations ////
	public void IdleWobble() {
		iTween.PunchRotation (gameObject, iTween.Hash("delay", delayValue, "amount", targetRotation, "time", 1f, "loopType", iTween.LoopType.loop, "easetype", iTween.EaseType.linear));
	}

	public void IdlePulse() {
		// With entranceType 2, StartSwirlIn has already set targetScale to quarter scale before
		// this runs, so that becomes the pulse amount.
		iTween.PunchScale (gameObject, iTween.Hash("delay", delayValue, "amount", targetScale, "time", timeValue, "loopType", iTween.LoopType.loop, "easetype", iTween.EaseType.linear));
	}

	public void IdleMove() {
		// The punch amount is the recorded start position, so an element at its local origin does
		// not move.
		iTween.PunchPosition (gameObject, iTween.Hash("delay", delayValue, "amount", thisPosition, "time", timeValue, "loopType", iTween.LoopType.loop, "easetype", iTween.EaseType.linear));
	}


	/// Exit animations / Effects ///
	public void FlyUp() {
		// Two units below the start position, which like the start value is local.
		targetPosition = new Vector3(thisPosition.x, thisPosition.y - 2, thisPosition.z);
		// Snaps down first, then the MoveTo below bounces the element back up to its start
		// position.
		transform.localPosition = targetPosition;
		print(transform.position.y);
		iTween.MoveTo (gameObject, iTween.Hash("position", thisPosition, "islocal", true, "delay", 0f, "time", 2f, "oncomplete", "onCompleteFromiTween", "easetype", iTween.EaseType.easeOutBounce));
	}

	public void SwirlIn() {
		// Same as StartSwirlIn but with no delay and no change to visibility.
		targetScale = new Vector3(thisScale.x / 4, thisScale.y / 4, thisScale.z);
		transform.localScale = targetScale;
		iTween.PunchRotation (gameObject, iTween.Hash("amount", new Vector3(0, 0, 360), "time", 1f, "easetype", iTween.EaseType.linear));
		iTween.ScaleTo(gameObject, iTween.Hash("scale", thisScale, "time", 0.25f, "easetype", iTween.EaseType.linear));
	}


	/// Action Animations / Effects ///
	public void PunchScale() {
		// Scale
		targetScale = new Vector3(thisScale.x * 1.2f, thisScale.y * 1.2f, thisScale.z);
		// Punches only while the element is below 1.2 times its start size, so repeated calls do
		// not stack; a start of (1,1,1) gives a punch amount of (0.2,0.2,0).
		if (transform.localScale.x < targetScale.x || transform.localScale.y < targetScale.y)
		{
			iTween.PunchScale (gameObject, iTween.Hash("amount", targetScale - thisScale, "time", 1f, "easetype", iTween.EaseType.linear));
		}
	}
}
