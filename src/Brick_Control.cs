/*
 * Drives one pooled brick, chest or unbreakable block. It picks its theme sprite from
 * PhaseLevelHandler by its object name, scrolls sideways at a speed set by the reverse and bonus
 * flags, and may spawn a drop when the ball hits it. OnEnable must run before Start, because it
 * stores the handler and the name that Start reads, and it clears the drop flag for reuse.
 * Unbreakable blocks move themselves and switch off past the screen edge. All others move their
 * shared parent through the first active sibling, and switch that parent off once no active
 * sibling is left inside the view window.
 */
using UnityEngine;

public class Brick_Control : MonoBehaviour {

    [SerializeField]
    private GameObject drop;
    public float offset;
    private SpriteRenderer spriteRend;
    private Sprite sprite;
    private PhaseLevelHandler phaseLevelHandler;
    /// <summary>
    /// Read in the field initializer, so Game_Manager_Script.instance must already exist when this
    /// component is created.
    /// </summary>
    private Game_Manager_Script gameManager = Game_Manager_Script.instance;
    private float skyChestSize = 0.215f;
    private float brickSize = 0.14f;
    private float explosiveBrickSize = 0.6f;
    public int speed = -2;
    private string myName;
    /// <summary>
    /// Limits each brick to one drop per activation; it is cleared again in Start and OnEnable.
    /// </summary>
    private bool hasDropped = false;

    // Use this for initialization
    void Start () {
        hasDropped = false;
        setSize();


        // Only the sprite field is chosen here; the renderer was already set in OnEnable. Names
        // matching none of the five keywords count as plain blocks.
        if (!myName.Contains("Explosive") && !myName.Contains("Cracked") && !myName.Contains("Rocket") && !myName.Contains("Chest") && !myName.Contains("Unbreakable")) {
            sprite = phaseLevelHandler.currentBlock;
        }
        else if (myName.Contains("Chest")) {
            sprite = phaseLevelHandler.currentChest;
        }
        else if(myName.Contains("Unbreakable")) {
            sprite = phaseLevelHandler.currentUnbreakable;

        }

        // This is for the come in animation when there's a bonus level, that's why it's in the start
        if (phaseLevelHandler.bonus == true) {
            // setSize has already run, so this is the type's size. For example, a brick at 0.14
            // starts at 0.035 in x and y and grows back to 0.14 in 0.25 seconds while spinning
            // once.
            Vector3 tempScale = this.gameObject.transform.localScale;

            this.transform.localScale = new Vector3 (this.transform.localScale.x / 4, this.transform.localScale.y / 4, this.transform.localScale.z);

            iTween.PunchRotation(this.gameObject, iTween.Hash("amount", new Vector3(0, 0, 360), "time", 1f, "easetype", iTween.EaseType.linear));
            iTween.ScaleTo(this.gameObject, iTween.Hash("scale", tempScale, "time", 0.25f, "easetype", iTween.EaseType.linear));
        }

        CheckPhaseType();
    }
	
	// Update is called once per frame
	void Update () {

        // The bonus phase uses a different speed value, so make sure it's updated
        if (phaseLevelHandler.bonus == false) {
            // Speed is in units per second: at -2 and 60 frames per second, the step is about
            // -0.033. setSize is skipped in bonus so that it does not fight the scale tween
            // started in Start.
            offset = speed * Time.deltaTime;
            setSize();
        }
        else {
            offset = 0;
        }

        if(myName.Contains("Unbreakable")) {
            if (phaseLevelHandler.reverse == false) {
                // Unbreakable blocks move on their own and switch off once past x = -10, or past
                // +10 when reversed.
                if (this.transform.position.x < -10f) {
                    this.gameObject.SetActive(false);
                }
                else {
                    this.transform.Translate(offset, 0.0f, 0.0f);
                }

            }
            else if (phaseLevelHandler.reverse == true) {
                if (this.transform.position.x > 10f) {
                    this.gameObject.SetActive(false);
                }
                else {
                    this.transform.Translate(offset, 0.0f, 0.0f);
                }
            }
        }
        else {checkAllChildren();}

    }






    /// <summary>
    /// Reverse (left-handed) scrolls right at +2, the default scrolls left at -2, and bonus holds
    /// still at 0.
    /// </summary>
    public void CheckPhaseType() {
        if (phaseLevelHandler.bonus == false) {
            // Lefthanded
            if (phaseLevelHandler.reverse == true) {
                speed = 2;
                
            }
            // Righthanded default
            else {
                speed = -2;
            }
        }
        // No collision for the bonus
        else {
            speed = 0;

        }
    }



    private void OnCollisionEnter2D(Collision2D col) {
        if (col.gameObject.tag == "Ball") {

            // Range(0, 30) gives 0 to 29, so the check for 29 is a 1 in 30 chance for plain
            // bricks; chests always drop.
            int random = UnityEngine.Random.Range(0, 30);

            if (this.gameObject.tag == "Chest" && hasDropped == false) {
                Instantiate(drop, this.transform.position, Quaternion.identity);
                hasDropped = true;

            }

            // Rolling for random upgrade
            else if(random == 29 && this.gameObject.tag == "Brick" && hasDropped == false) {
                Instantiate(drop, this.transform.position, Quaternion.identity);
                hasDropped = true;
            }
        }
    }

    // Set size depending on type
    private void setSize() {
        Vector3 tempSize = Vector3.zero;
        // Chests get 0.215 only in Sky levels. Every other tag except Explosive Brick gets 0.14,
        // chests elsewhere included, and explosive bricks get 0.6.
        if (this.gameObject.tag == "Chest" && PhaseLevelHandler.instance.currentLevel.Contains("Sky")) {
            tempSize = new Vector3(skyChestSize, skyChestSize, skyChestSize);
        }
        else if (this.gameObject.tag != "Explosive Brick") {
            tempSize = new Vector3(brickSize, brickSize, brickSize);
        }
        else if (this.gameObject.tag == "Explosive Brick") {
            tempSize = new Vector3(explosiveBrickSize, explosiveBrickSize, explosiveBrickSize);

        }
        this.transform.localScale = tempSize;
    }

    // When the brick is enabled, so we don't need to search on every single one
    void OnEnable() {
        // Phase handler has info on the theme and so on
        phaseLevelHandler = PhaseLevelHandler.instance;

        if (gameManager.phases != 1) {
            CheckPhaseType();
        }

        hasDropped = false;

        // Set the sprite according to the selected theme
        spriteRend = GetComponentInChildren<SpriteRenderer>();
        // The renderer first gets the block sprite, which is then replaced below for Unbreakable
        // and Chest names.
        sprite = phaseLevelHandler.currentBlock;
        spriteRend.sprite = sprite;

        // Check what sprite to use
        myName = gameObject.name;
        if (!myName.Contains("Explosive") && !myName.Contains("Cracked") && !myName.Contains("Rocket") && !myName.Contains("Chest") && !myName.Contains("Unbreakable")) {
            spriteRend.enabled = true;
            sprite = phaseLevelHandler.currentBlock;
        }
        else if (myName.Contains("Unbreakable")) {
            spriteRend.enabled = true;
            spriteRend.sprite = phaseLevelHandler.currentUnbreakable;
        }


        else if (myName.Contains("Chest")) {
            if (phaseLevelHandler.bonus == false) {
                offset = speed * Time.deltaTime;
            }
            else {
                offset = 0;
            }
            spriteRend.enabled = true;
            spriteRend.sprite = phaseLevelHandler.currentChest;
        }
    }

    // A check for if there's a child with a collider outside of the camera view
    // If there are no children left, disable the parent / This one
    void checkAllChildren() {
        // Only the first active sibling translates the parent, so the cluster moves once per frame
        // rather than once per child. A null result means nothing moves.
        if (getFirstActiveChild() == this.transform) {

            this.transform.parent.transform.Translate(offset, 0f, 0f);

            // Returns as soon as one active child sits inside the window, which is -10 to 20
            // normally or -20 to 10 when reversed. For example, a child at x = 15 keeps a normal
            // cluster alive.
            foreach (Transform child in transform.parent) {
                if (phaseLevelHandler.reverse == true) {
                    if (child.position.x < 10.0f && child.gameObject.activeSelf == true) {
                        if (child.position.x > -20.0f && child.gameObject.activeSelf == true) {
                            return;
                        }
                    }
                }
                else {
                    if (child.position.x > -10.0f && child.gameObject.activeSelf == true) {
                        if (child.position.x < 20.0f && child.gameObject.activeSelf == true) {
                            return;
                        }
                    }
                }





            }

            // No active child is left in view, so the whole cluster switches off.
            this.transform.parent.gameObject.SetActive(false);
        }

    }

    // Get the first active remaining child
    Transform getFirstActiveChild() {
        foreach (Transform child in transform.parent) {
            if (child.gameObject.activeSelf && transform.parent != child) {
                return child;
            }
        }
        return null;
    }



}
