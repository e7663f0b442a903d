/*
 * A two-hit brick. The first ball hit swaps the theme's first cracked sprite for the second, and
 * the next hit breaks it with a 1 in 30 chance of a drop. It scrolls by the same speed rules as
 * the other bricks.
 */
using UnityEngine;

public class Cracked_Brick_Control : MonoBehaviour {

    private Sprite hit0;
    private Sprite hit1;
    private float offset;
    public GameObject drop;
    private int speed = -2;

    // Use this for initialization
    void Start () {

        GetComponent<SpriteRenderer>().sprite = PhaseLevelHandler.instance.currentCracked01;
        hit0 = PhaseLevelHandler.instance.currentCracked01;
        hit1 = PhaseLevelHandler.instance.currentCracked02;
        

        if (PhaseLevelHandler.instance.bonus == false) {

            if (PhaseLevelHandler.instance.reverse == true) {
                speed = 2;

            }
            else {
                speed = -2;
            }
        }
        else {
            speed = 0;

        }



    }

    // Update is called once per frame
    void Update () {
        offset = speed * Time.deltaTime;
        transform.Translate(offset, 0.0f, 0.0f);

    }



    private void OnCollisionEnter2D(Collision2D col) {
        if (col.gameObject.tag == "Ball") {

            // The current sprite acts as the hit counter, so OnEnable setting it back to the first
            // stage restores two full hits when the brick is reused from the pool.
            if (GetComponent<SpriteRenderer>().sprite == hit0) {
                Game_Manager_Script.instance.soundMngr.playBlock2HitSound();
                GetComponent<SpriteRenderer>().sprite = hit1;
            }

            else {
                int random = UnityEngine.Random.Range(0, 30);
                Game_Manager_Script.instance.soundMngr.playBlock2HitBreakSound();
                if (random == 29) {
                    Instantiate(drop, transform.position, Quaternion.identity);
                }

                // Switched off through the pool after 0.1 seconds rather than destroyed.
                StartCoroutine(StructurePooling.turnGameObjectOff(0.1f, gameObject));
               
            }

        }
    }

    // When the brick is enabled, so we don't need to search on every single one
    void OnEnable()
    {
        GetComponent<SpriteRenderer>().enabled = true;
        GetComponent<SpriteRenderer>().sprite = PhaseLevelHandler.instance.currentCracked01;
        hit0 = PhaseLevelHandler.instance.currentCracked01;
        hit1 = PhaseLevelHandler.instance.currentCracked02;
    }


}
