/*
 * Scrolls a background sprite sideways by speed units each frame and wraps it once it has left the
 * screen. In normal direction it is placed just after its partner sprite so the pair tile
 * endlessly; in reverse it jumps to a fixed x. Scrolling pauses during bonus phases and at zero
 * timescale, and never runs for objects named with "Transition".
 */
using UnityEngine;

public class ScrollnStuff : MonoBehaviour {

	public float speed;
	float defaultSpeed;
	float offset;
	SpriteRenderer connectedSprite;
	Vector3 screenPosition;
	[SerializeField] GameObject parent;
	[SerializeField] GameObject scrollingFriend;
	bool oneTimeSpawn;
	Vector3 startPosition;
	Vector3 deleteOldBG;
	Transform transformCache;
	PhaseLevelHandler phaseHandler;

	void Awake ()
	{
		transformCache = this.transform;
	}

	void Start ()
	{
		phaseHandler = PhaseLevelHandler.instance;
		connectedSprite = GetComponent<SpriteRenderer> ();
		screenPosition = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, 0f, 0f));
		// This is the world position of the screen's left edge, the point past which a sprite
		// counts as gone.
		deleteOldBG = Camera.main.ScreenToWorldPoint (new Vector3 (0f, 0f, 0f));
		oneTimeSpawn = false;
		startPosition = this.transform.position;
		// The inspector value is kept here, and its sign is set once from the reverse flag; later
		// changes to reverse do not flip the speed.
		defaultSpeed = speed;

		if (phaseHandler.reverse)
		{
			speed = -defaultSpeed;
		}
		else
		{
			speed = defaultSpeed;
		}
	}

	void Update ()
	{
		if (!phaseHandler.bonus)
		{
			Scroll ();
		}
	}

	void Scroll ()
	{
		if (Time.timeScale != 0f && !this.gameObject.name.Contains ("Transition"))
		{
			if (phaseHandler.reverse)
			{
				if (transformCache.position.x >= -1f * (deleteOldBG.x - connectedSprite.bounds.size.x / 2f))
				{
					Vector3 newPosition = this.transform.position;
					newPosition.x = -20.32f;
					transformCache.position = newPosition;
				}
			}
			else if (transformCache.position.x <= deleteOldBG.x - connectedSprite.bounds.size.x / 2f)
			{
				Vector3 newPosition = this.transform.position;
				// The sprite jumps to the partner's x plus the partner's width, putting it right
				// after the partner.
				newPosition.x = scrollingFriend.transform.position.x + scrollingFriend.GetComponent<SpriteRenderer> ().bounds.size.x;
				transformCache.position = newPosition;
			}

			// The step is per frame, not scaled by deltaTime.
			transformCache.Translate (new Vector3 (-speed, 0f, 0f));
		}
	}
}
