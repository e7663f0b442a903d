using UnityEngine;
using UnityEngine.SceneManagement;
using System;


//Development tool that has a slider which enables as many different sized Prefabs, as the slider has a range
public class BrickDevlopmentSettings : MonoBehaviour {


    /// <summary>
    /// Slider range 0 to 2 also feeds spawnMultiplier, so it scales both cluster size and the spawn
    /// interval.
    /// </summary>
    [Range(0, 2)]
    public float prefabSize;


    // Use this for initialization
    void Start()
    {
        // Start overrides any inspector value, so the slider always begins at 0.8.
        prefabSize = 0.8f;
        
    }

    // Update is called once per frame
    void Update () {

        // Only the scene named "Game" has the pooled clusters and game manager this relies on.
        if (SceneManager.GetActiveScene().name == "Game") {


            SetSizePrefabs();
        }



    }



    void SetSizePrefabs() {
        // The spawner waits 3 * spawnMultiplier seconds between clusters, so 0.8 gives 2.4
        // seconds.
        Game_Manager_Script.instance.spawnMultiplier = prefabSize;

        // Pooled clusters can be destroyed during a scene change, which throws
        // MissingReferenceException here.
        try {

            // Set all the prefab sizes to a value for testing. 

            foreach (var item in StructurePooling.clusters) {


                Vector3 scale = item.transform.lossyScale;



                scale.x = prefabSize;
                scale.y = prefabSize;
                // Only x and y come from the slider; z keeps the world-space value read above.
                item.transform.localScale = scale;
            }
        }

        catch (MissingReferenceException e) {
            Debug.Log("Brick Set size error " + e);
        }

    }
}
