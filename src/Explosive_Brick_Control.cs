using UnityEngine;

/// <summary>
/// An explosive brick: a ball hit sets it off, and its trigger chains the blast to other explosives
/// and clears plain bricks that touch it.
/// </summary>
public class Explosive_Brick_Control : MonoBehaviour {

    public GameObject explosion;
    public SpriteRenderer sprite ;
    private Rigidbody2D rb;
    private Collider2D thisCollider;
    private Game_Manager_Script gameManager;
    /// <summary>
    /// Set just before Explode is called, from this brick's own hit or from a neighbour's chain.
    /// </summary>
    private bool exploding;

    // Use this for initialization
    void Start () {
        sprite = GetComponentInChildren<SpriteRenderer>();
        sprite.sprite = PhaseLevelHandler.instance.currentExplosion;
        thisCollider = GetComponent<CircleCollider2D>();
        rb = GetComponent<Rigidbody2D>();
    }

    private void OnCollisionEnter2D(Collision2D col) {
        if (col.gameObject.tag == "Ball") {
            exploding = true;
            Explode();
        }

    }

    public void Explode() {

        // Check if it was triggered by anything, and if it hasn't triggered yet
        if (exploding == true && rb == null) {

            // Make invisible
            sprite.enabled = false;
            // The collider turns off after 0.1 s, which gives the trigger a moment to reach nearby
            // bricks.
            Invoke("turnOff", 0.1f);

            StructurePooling.turnOffTimer(0.1f, gameObject);
            // Play sound
            Game_Manager_Script.instance.soundMngr.playExplosion();

            // Add physics 
            rb = gameObject.AddComponent<Rigidbody2D>();
            // A kinematic body lets trigger events reach static brick colliders without gravity
            // pulling this brick down.
            rb.isKinematic = true;
            exploding = false;

        }


    }

    void OnTriggerEnter2D(Collider2D col) {

        // What kind of prefab is it?
        string curItem = col.gameObject.name;

        // If explosive
        if (curItem.Contains("Explosive")) {

            // Explode the one it's colliding with
            col.gameObject.GetComponent<Explosive_Brick_Control>().exploding = true;
            // Bricks that already exploded ignore this, because rb is set, so chains of explosives
            // can't loop forever.
            col.gameObject.GetComponent<Explosive_Brick_Control>().Explode();

            //Add explosion
            if (ParticlePoolingHandler.getUnusedExplosionEmitter() != null) {
                // The pool getter is called twice; each brick also checks itself before it is
                // used.
                GameObject newExplosionEmitter = ParticlePoolingHandler.getUnusedExplosionEmitter();
                //Allow anchored Expl emitter to spawn
                newExplosionEmitter.SetActive(true);

                // Set position and
                newExplosionEmitter.transform.position = this.transform.position;

                // Turn off after a spell
                ParticlePoolingHandler.turnOffTimer(0.3f, newExplosionEmitter);
            }

        }

        // If Wooden norma brick
        else if (curItem.Contains("Brick")) {

            // Disable gameobject
            col.gameObject.SetActive(false);

            //Add particles
            if(ParticlePoolingHandler.getUnusedBrickBreak() != null) {

                GameObject newBrickEmitter = ParticlePoolingHandler.getUnusedBrickBreak();
                newBrickEmitter.SetActive(true);

                newBrickEmitter.transform.position = col.transform.position;

                // Turn off after a spell
                ParticlePoolingHandler.turnOffTimer(0.5f, newBrickEmitter);
            }

            // New notifier
            if (ParticlePoolingHandler.getScoreNotifier() != null) {
                GameObject scoreNotifier = ParticlePoolingHandler.getScoreNotifier();
                scoreNotifier.GetComponent<TextMesh>().text = "+" + 1;
                scoreNotifier.GetComponent<On_Score_Spawn_Script>().resetAlpha();
                scoreNotifier.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

                scoreNotifier.transform.position = col.transform.position;
                scoreNotifier.SetActive(true);
                ParticlePoolingHandler.turnOffTimer(0.6f, scoreNotifier);
            }

            // Each brick cleared by the blast adds 1 to progress, matching the "+1" notifier.
            Game_Manager_Script.instance.progress ++;


        }


    }

    // Start again for the object pooling
    private void OnEnable() {
        if (sprite != null) {
            sprite.sprite = PhaseLevelHandler.instance.currentExplosion;
            sprite.enabled = true;
        }
        if (thisCollider != null) {
            thisCollider.enabled = true;
        }
    }

    // When being disabled on the screen, remove the physics
    private void OnDisable() {
        exploding = false;
        // Removing the body lets the next enable pass the rb == null check in Explode again.
        Destroy(rb);
    }


    private void turnOff() {
        thisCollider.enabled = false;
    }
}
