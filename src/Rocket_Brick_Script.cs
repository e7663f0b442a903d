/*
 * A brick that stays frozen until a ball hits it, then flies off along its own x axis and clears
 * bricks in its path. The first ball hit makes its Rigidbody2D dynamic, starts the blastOff
 * coroutine, shows pooled "+300" and combo notifiers, and adds 300 to the game manager's progress.
 * While flying, each brick or chest it touches is replaced by a short-lived explosion, destroyed,
 * and scores 100. Touching an object whose parent's name contains "Walls" destroys the rocket.
 */
using UnityEngine;
using System.Collections;

public class Rocket_Brick_Script : MonoBehaviour {

	public GameObject explosion;

	// Use this for initialization
	void Start ()
	{
		// Starting kinematic keeps physics forces from moving the rocket until a ball launches it.
		this.GetComponent<Rigidbody2D>().isKinematic = true;
		print (!this.gameObject.name.Contains ("Rocket"));
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void OnCollisionEnter2D (Collision2D col)
	{
		if (col.gameObject.tag == "Ball")
		{
			// Kinematic doubles as the not-yet-launched flag, and it is cleared just below. So
			// only the first ball hit launches the rocket and awards the 300; later ball hits skip
			// this block.
			if (this.GetComponent<Rigidbody2D>().isKinematic)
			{
				this.GetComponent<Rigidbody2D>().isKinematic = false;
				StartCoroutine (blastOff ());

				//show pooled score notifier
			if (ParticlePoolingHandler.getScoreNotifier() != null)
			{
				GameObject tmpOnScore = ParticlePoolingHandler.getScoreNotifier();
				tmpOnScore.GetComponent<TextMesh>().text = "+" + 300;
				tmpOnScore.GetComponent<On_Score_Spawn_Script>().resetAlpha();
				// The score text sits 1 unit left of the hit point and the combo text 1 unit
				// right, so the two notifiers do not overlap.
				tmpOnScore.transform.position = col.transform.position - new Vector3(1.0f, 0.0f, 0.0f);
				tmpOnScore.SetActive(true);

				// The notifier is deactivated after 0.6 seconds, leaving it free for the next
				// getScoreNotifier call.
				ParticlePoolingHandler.turnOffTimer(0.6f, tmpOnScore);
			 }

			if (ParticlePoolingHandler.getComboNotifier() != null)
			{
				GameObject tmpOnScore = ParticlePoolingHandler.getComboNotifier();
				tmpOnScore.GetComponent<TextMesh>().text = Game_Manager_Script.instance.ballScript.comboMultiplier + "X";
				tmpOnScore.GetComponent<On_Score_Spawn_Script>().resetAlpha();
				tmpOnScore.transform.position = col.transform.position + new Vector3(1.0f, 0.0f, 0.0f);
				tmpOnScore.SetActive(true);

				ParticlePoolingHandler.turnOffTimer(0.6f, tmpOnScore);
			}
			

			Game_Manager_Script.instance.progress += 300;
			}
		}

		if (col.gameObject.tag.Contains ("Brick") || col.gameObject.name == "Chest")
		{
			GameObject clone = Instantiate (explosion, col.transform.position, this.transform.rotation);
			Destroy (clone, 0.5f);
			// The struck brick or chest is removed outright and scores 100, while the rocket keeps
			// flying.
			Destroy (col.gameObject);

			if (ParticlePoolingHandler.getScoreNotifier() != null)
			{
				GameObject tmpOnScore = ParticlePoolingHandler.getScoreNotifier();
				tmpOnScore.GetComponent<TextMesh>().text = "+" + 100;
				tmpOnScore.GetComponent<On_Score_Spawn_Script>().resetAlpha();
				tmpOnScore.transform.position = col.transform.position;
				tmpOnScore.SetActive(true);
				ParticlePoolingHandler.turnOffTimer(0.6f, tmpOnScore);
			}
			Game_Manager_Script.instance.progress += 100;
		}

		// Any object whose parent's name contains Walls ends the flight.
		if (col.transform.parent.gameObject.name.Contains ("Walls"))
		{
			Destroy (this.gameObject);
		}
	}

	IEnumerator blastOff ()
	{


		while (this.gameObject != null)
		{
			// This moves 0.1 units per frame rather than per second, so the rocket's speed follows
			// the frame rate.
			this.transform.Translate (0.1f, 0f, 0f);
			yield return null;
		}
		yield return null;
	}
}
