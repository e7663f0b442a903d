using System.Collections;
using UnityEngine;
using System.Linq;


/// <summary>
/// Spawns pooled cluster formations that match the current theme, either on a timer or as a fixed
/// three-part bonus layout.
/// </summary>
public class Brick_Spawner : MonoBehaviour {
    public Sprite brick1;
    public Sprite brick2;
    public Sprite brick3;

    // What structures needs to be spawned and queued up?
    public GameObject[] clusterFormations;

    // Which are thos fomations?
    public GameObject Brick;
    public GameObject Hori;
    public GameObject Four;
    public GameObject Eight;
    public GameObject Rocket;

    // Effects
    [SerializeField]
    private GameObject explosion;
    [SerializeField]
    private GameObject cracked;


    // Which actual void is being spawned next
    private GameObject nextSpawn;

    // An array of what can spawn
    private ArrayList spawnablePrefabs;
    private ArrayList spawnableForestPrefabs;

    // Info about what theme the levels has
    private PhaseLevelHandler phaseLevelHandler;

    // Take it's own transform component to avoid multiples while processing
    private Transform brickManagerTransform;

    // Stuff about the levels 
    private string[] levelKeywords = { "Forest", "Sky", "Desert", "Space"};
    private string currentLevel;

    // Used while the bonus is processing, to be able no count how many levels he's spawned and start
    private int next;
    private int spriteIndex;
    private int clusters;
    public int bIteration;

    // check how many bricks are left. 
    public int bBricks;


    // Use this for initialization
    void Start () {
        Debug.Log("Start");
        spawnablePrefabs = new ArrayList();
        spawnableForestPrefabs = new ArrayList();
        // Get the instance at the run
        phaseLevelHandler = PhaseLevelHandler.instance;
        // Hilight a clusterformation to spawn
        sortArray();
        bIteration = 0;
        CheckBonus();
        brickManagerTransform = transform;



    }

    // Update is called once per frame
    void Update () {

        // Get a random number to be used in the spawn call
        next = UnityEngine.Random.Range(1, 120);
        // These random values are rerolled every frame.
        clusters = UnityEngine.Random.Range(1, 24);
    }

    public void sortArray() {
        currentLevel = phaseLevelHandler.currentLevel;
        

        // Clear runs before the keyword search, so a level name with no theme keyword leaves the
        // list empty.
        if (spawnablePrefabs != null) {
            spawnablePrefabs.Clear();
        }

        foreach (string key in levelKeywords) {
            // Only the first keyword found is used, in the order Forest, Sky, Desert, Space.
            if (currentLevel.Contains(key)) {
                SetSpawnablePrefabs(key);
                break;
            }
        }
    }


    void SetSpawnablePrefabs(string keyword) {
        foreach (GameObject item in clusterFormations) {
            if (item.name.Contains(keyword)) {
                spawnablePrefabs.Add(item);
            }
        }
    }



    

    /// <summary>
    /// Stops the pending spawnNewStruct or Bonus calls that keep the spawn loop going.
    /// </summary>
    public void cancelInvokes() {
        
        CancelInvoke();
    }

    #region Main

    // Called after start with the invoke
    public void spawnNewStruct() {

        // Check if there's been a upgrade and being using, to adjust the selection of available prefabs 
        selectAvailableStructures();


        // Pick a random number from the list of available
        int index = UnityEngine.Random.Range(0, spawnablePrefabs.Count);

        // The selected cluster formation prefab, none if the theme has no cluster
        GameObject nextSpawn = spawnablePrefabs.Count > 0 ? (GameObject)spawnablePrefabs[index] : null;

        // Check if it's already active in the scene, so we won't duplicate one; if every cluster
        // of the theme is already active, none is spawned this time.
        while (nextSpawn != null && nextSpawn.activeSelf && spawnablePrefabs.Cast<GameObject>().Any(c => !c.activeSelf)) {
            index = UnityEngine.Random.Range(0, spawnablePrefabs.Count);
            nextSpawn = (GameObject)spawnablePrefabs[index];
        }

        if (nextSpawn != null && nextSpawn.activeSelf == false) {

            // Indiviually manage the parent pref
            foreach (Transform child in nextSpawn.transform) {
                // Children are turned back on first, because bricks broken last time were disabled
                // one by one.
                child.gameObject.SetActive(true);
            }


            // In phases 1 and 2, an unbreakable formation stays inactive outside Sky and Space, so
            // that spawn slot is skipped.
            if (nextSpawn.name.Contains("Unbreakable")) {
                // Unbreakables can appear from phase 3 and forward, or in Sky and Space
                if (Game_Manager_Script.instance.phases >= 3) {
                    nextSpawn.SetActive(true);
                }
                else if (currentLevel.Contains("Sky") || currentLevel.Contains("Space")) {
                    nextSpawn.SetActive(true);
                }
            }
            else {
                nextSpawn.SetActive(true);
            }

            // Set it's height between 3 and 5, because of the left and right sides, which lies right around 4 - 5 on the ball
            nextSpawn.transform.position = new Vector3(transform.position.x, UnityEngine.Random.Range(3, 6), 0);
        }

        // The bonus level uses this
        if (phaseLevelHandler.bonus == false) {
            // Each spawn schedules the next one, so this loop runs until cancelInvokes is called.
            Invoke("spawnNewStruct", 3 * Game_Manager_Script.instance.spawnMultiplier);
        }
        else {
            // During the bonus, control goes back to Bonus, which positions and counts the next
            // placement.
            Invoke("Bonus", 0f);
        }

    }


    // Depending on the current level, gather and sort the available prefabs to be activated and used later to build the bonus
    private void selectAvailableStructures() {
        if (spawnablePrefabs != null) {
            spawnablePrefabs.Clear();
        }
        // Create new list depending on current level selected for ability to spawn
        if (currentLevel.Contains("Forest")) {
            // This rebuilds the list from the live pool each time, replacing what sortArray built
            // from clusterFormations.
            foreach (var item in StructurePooling.clusters) {
                if (item.name.Contains("Forest")) {
                    spawnablePrefabs.Add(item);
                }
            }
        }
        else if (currentLevel.Contains("Sky")) {
            foreach (var item in StructurePooling.clusters) {
                if (item.name.Contains("Sky")) {
                    spawnablePrefabs.Add(item);

                }
            }
        }
        else if (currentLevel.Contains("Desert")) {
            foreach (var item in StructurePooling.clusters) {
                if (item.name.Contains("Desert")) {
                    spawnablePrefabs.Add(item);

                }
            }
        }

        else if (currentLevel.Contains("Space")) {
            foreach (var item in StructurePooling.clusters) {
                if (item.name.Contains("Space")) {
                    spawnablePrefabs.Add(item);

                }
            }
        }

    }

    #endregion

    #region Bonus

    private void CheckReverse() {
        // As the bonus is being spawned, it lines them up. Depending on the score, it checks if the game is reversed
        brickManagerTransform = transform;
        if (phaseLevelHandler.reverse == true) {
            Vector3 position = brickManagerTransform.position;
            // The spawner sits at x = ±11.25, just off the side the clusters enter from.
            position.x = -11.25f;
            transform.position = position;
        }
        else {
            Vector3 position = brickManagerTransform.position;
            position.x = 11.25f;
            transform.position = position;
        }
    }

    private void Bonus() {
        brickManagerTransform = transform;

        // A small increment to spawn it at different offsets
        if (bIteration < 3) {
            Vector3 position = brickManagerTransform.position;
            // Places the three bonus clusters at x = -6, 0 and 6 as bIteration goes 0, 1, 2.
            position.x = -6 + (bIteration * 6);
            transform.position = position;
            bIteration++;

            spawnNewStruct();
        }
        // Once three clusters are placed, bricks are counted a single time; the increment to 4
        // stops any recount.
        if(bIteration == 3) {
            CheckBricks();
            bIteration++;
        }
    }


    private void CheckBricks() {
        // Get all bricks into an array to be counted for an idea of how much the user has to play with. For some bonus increment. 
        GameObject[] bricks = GameObject.FindGameObjectsWithTag("Brick");
        // Only objects tagged "Brick" are counted, so chests and other tags are not part of
        // bonusBricks.
        bBricks = bricks.Length;

        // Set the bonus bricks in the handler
        PhaseLevelHandler.instance.bonusBricks = bBricks;


        // Go through it and set the speed of them to 0, so they don't move. 
        for (int i = 0; i < bricks.Length; i++) {

            // Brick_Control sets speed again in OnEnable and CheckPhaseType, so this zero holds
            // only until the next enable.
            bricks[i].GetComponent<Brick_Control>().speed = 0;
        }

        
    }


    public void CheckBonus() {
        if (phaseLevelHandler.bonus == false) {
            CheckReverse();

            Invoke("spawnNewStruct", 3 * Game_Manager_Script.instance.spawnMultiplier);

        }
        else {
            Bonus();
        }
    }
    #endregion
}
