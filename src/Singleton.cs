/*
 * On Awake, fills the shared static instance with a scene object of type T, if it is not already
 * set, and logs an error if none exists.
 */
using UnityEngine;

	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		public static T instance;

		protected void Awake()
		{
			if (instance == null)
			{
				instance = FindObjectOfType (typeof(T)) as T;
				
				//if none in scene, log an error
				if (instance == null)
				{
					Debug.LogError ("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
				}
			}
		}

}
