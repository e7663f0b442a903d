/*
 * Static pool of brick cluster formations. Its static fields initialise in order on first use:
 * first the spawner, then an array sized from the spawner's formation count, then an off-screen
 * point. spawnObjects fills the array with two inactive copies of each formation, parked under the
 * brick manager, and turnAllObjectsOn activates them all. The timer methods run on the game
 * manager's coroutines and deactivate an object after a delay.
 */
using UnityEngine;
using System.Collections;

public static class StructurePooling {

	static Brick_Spawner BrickSpawnScript = Game_Assets.brickSpawn.GetComponent<Brick_Spawner>();
	/// <summary>
	/// Holds two copies per formation. The first copy goes at index i and the second at
	/// formations-length + i; for example, with 5 formations, indices 0–4 then 5–9.
	/// </summary>
	public static GameObject[] clusters = new GameObject[BrickSpawnScript.clusterFormations.Length * 2];
	/// <summary>
	/// This point is 5 pixels left of the screen's left edge, so parked clusters start out of view.
	/// </summary>
	static Vector3 offScreenPosition = Camera.main.ScreenToWorldPoint(new Vector3 (-5.0f, 0f, 0f));

	public static void spawnObjects()
	{
		for (int k = 0; k < 2; k++)
		{
			for (int i = 0; i < BrickSpawnScript.clusterFormations.Length; i++)
			{
		
				if (k == 0)
				{
					clusters[i] = Game_Manager_Script.instance.instantiate(BrickSpawnScript.clusterFormations[i]);
					
					clusters[i].transform.SetParent(Game_Manager_Script.instance.Brick_Manager.transform, true);
					clusters[i].transform.position = offScreenPosition;
					clusters[i].SetActive(false);
				}
				else if (k == 1)
				{
					clusters[BrickSpawnScript.clusterFormations.Length+i] = Game_Manager_Script.instance.instantiate(BrickSpawnScript.clusterFormations[i]);
	
					clusters[BrickSpawnScript.clusterFormations.Length+i].transform.SetParent(Game_Manager_Script.instance.Brick_Manager.transform, true);
					clusters[BrickSpawnScript.clusterFormations.Length+i].transform.position = offScreenPosition;
					clusters[BrickSpawnScript.clusterFormations.Length+i].SetActive(false);
				}
			}
		}
	}
	
	public static IEnumerator turnEmitterOff (float time, GameObject turnOff)
	{
		// Each call counts its own time, so overlapping calls don't cut each other short.
		float timeCount = 0f;
		while (timeCount < time)
		{
			timeCount += Time.deltaTime;
			
			yield return null;
		}
		
		turnOff.SetActive(false);
		yield return null;
	}

	public static IEnumerator turnGameObjectOff (float time, GameObject g)
	{
		float timeCount = 0.0f;
		
		// Because the check uses <= and there is a trailing yield, the object stays active for at
		// least the given time plus one more frame.
		while (timeCount <= time)
		{
			timeCount += Time.deltaTime;
			yield return null;
		}
		yield return null;

		g.SetActive (false);
	}

	public static void turnOffTimer (float time, GameObject g)
	{
		// A static class cannot run coroutines itself, so the timer runs on the game manager
		// instance.
		Game_Manager_Script.instance.StartCoroutine(turnGameObjectOff(time, g));
	}

	public static void turnAllObjectsOn ()
	{
		for (int i = 0; i < clusters.Length; i++)
		{
			// Every slot must have been filled by spawnObjects first.
			clusters[i].SetActive(true);
		}

	}
}
