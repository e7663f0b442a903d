/*
 * Drives the paddle with physics forces from a queue of touch-button inputs. It also resizes the
 * paddle from the shared paddle_Size, bends the ball's rebound by where it struck, and runs the
 * lightning power-up that clears bricks in view. The direction is kept in
 * gameManager.paddleDirection: organiseInput sets it from the first queued input each frame,
 * movement turns it into a force, and bumper collisions zero it and block one side until contact
 * ends. Size methods only change gameManager.paddle_Size; paddleSize applies it to the transform
 * in Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Paddle_Movement_Script : MonoBehaviour
{

    public GameObject leftlight;
    public GameObject rightlight;
    public GameObject Lightning;
    public bool canGoLeft;
    public bool canGoRight;
    public bool isLong;

    public float stoppingMass;
    public float movingMass;
    public Sprite pushed;
    public Sprite notpushed;

    /// <summary>
    /// Holds the strings left and right from the touch buttons; only the first entry steers, and
    /// each removal takes out one matching entry.
    /// </summary>
    private ArrayList inputs;
    private Rigidbody2D thisRigidBody;
    private Rigidbody2D ballRigidBody;
    private Animator lightningAnim;
    private Animator paddleAnim;
    private Game_Manager_Script gameManager;
    private Ball_Behaviour ballScript;
    private GameObject brickManager;
    private float speed;

    // Use this for initialization
    void Start()
    {

        inputs = new ArrayList();
        gameManager = Singleton<Game_Manager_Script>.instance;
        ballScript = gameManager.ballScript;
        speed = gameManager.paddle_Speed * Time.deltaTime * gameManager.paddleDirection;
        canGoLeft = true;
        canGoRight = true;
        isLong = false;
        thisRigidBody = GetComponent<Rigidbody2D>();
        ballRigidBody = Game_Assets.Ball.GetComponent<Rigidbody2D>();
        paddleAnim = GetComponent<Animator>();

    }

    // Update is called once per frame
    void Update()
    {

        // A kinematic body ignores AddForce, so the paddle stays put while the ball waits to be
        // launched.
        if (ballScript.canLaunch)
        {
            thisRigidBody.isKinematic = true;
        }
        else
        {
            thisRigidBody.isKinematic = false;
        }

        // organiseInput sets paddleDirection, movement uses it in the same frame, and paddleSize
        // then applies any size change.
        organiseInput();
        movement();
        paddleSize();
    }

    void FixedUpdate()
    {




    }

    public void GoRight(GameObject objectToMove)
    {
        if (canGoRight)
        {
            speed = speed * gameManager.paddleDirection;
        }
    }

    public void GoLeft(GameObject objectToMove)
    {
        if (canGoLeft)
        {
            speed = speed * gameManager.paddleDirection;
        }
    }


    private void movement()
    {
        // A zero direction adds no force. With paddle_Speed 10 and deltaTime 0.02, speed is 10 ×
        // 0.02 × 5 = 1 and the force is 400 along x; because deltaTime is a factor, a longer frame
        // pushes harder.
        speed = gameManager.paddleDirection * gameManager.paddle_Speed * Time.deltaTime * 5;
        thisRigidBody.AddForce(new Vector3(speed * 400, 0, 0));
    }

    private void paddleSize()
    {
        Vector3 localScale = new Vector3();
        // In scenes whose name contains Pixel, paddle_Size is the x scale directly; in others it
        // is divided by 10, so a size of 6 gives 0.6. The y scale is kept from the current
        // transform.
        if (SceneManager.GetActiveScene().name.Contains("Pixel"))
        {
            localScale.x = gameManager.paddle_Size;
        }
        else
        {
            localScale.x = gameManager.paddle_Size / 10;
        }
        localScale.y = transform.localScale.y;
        localScale.z = 1f;
        transform.localScale = localScale;
    }

    void OnCollisionEnter2D(Collision2D col)
    {

        // A bumper stops the paddle and blocks travel toward it until OnCollisionExit2D clears
        // both flags; one queued left entry is dropped so steering does not resume on its own.
        if (col.gameObject.tag == "Left_Bumper")
        {
            gameManager.paddleDirection = 0.0f;
            canGoLeft = false;
            canGoRight = true;
            foreach (string d in inputs)
            {
                // The loop breaks right after Remove, because enumerating an ArrayList further
                // after changing it throws InvalidOperationException.
                if (d == "left")
                {
                    inputs.Remove(d);
                    break;
                }
            }
        }
        else if (col.gameObject.tag == "Right_Bumper")
        {
            gameManager.paddleDirection = 0.0f;
            canGoRight = false;
            canGoLeft = true;
            foreach (string d in inputs)
            {
                if (d == "right")
                {
                    inputs.Remove(d);
                    break;
                }
            }
        }
        else if (col.gameObject.tag == "LeftWall")
        {
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        }
        else if (col.gameObject.tag == "RightWall")
        {
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        }
        if (col.gameObject.tag == "Ball")
        {
            positionHit();
            gameManager.Sound_Manager.GetComponent<Sound_Manager>().playPaddleSound();
        }

    }

    void OnCollisionExit2D(Collision2D col)
    {
        // Any contact that ends, including with the ball or a wall, re-enables both directions.
        canGoRight = true;
        canGoLeft = true;
    }

    void organiseInput()
    {
        // Only the first queued input counts, so when both buttons are held the earlier press
        // wins. Moving uses drag 6 and movingMass; with nothing queued, drag 40 and stoppingMass
        // take over.
        if (inputs.Count > 0)
        {
            string myEventName = (string)inputs[0];
            if (myEventName == "left")
            {
                thisRigidBody.drag = 6;
                gameManager.paddleDirection = -1f;
                thisRigidBody.mass = movingMass;
            }
            else if (myEventName == "right")
            {
                thisRigidBody.drag = 6;
                gameManager.paddleDirection = 1f;
                thisRigidBody.mass = movingMass;
            }
        }
        else
        {
            thisRigidBody.drag = 40;
            gameManager.paddleDirection = 0f;
            thisRigidBody.mass = stoppingMass;
        }
    }

    public void goLeftTouch()
    {

        // The sprite changes even when that side is blocked, but the input is queued only when it
        // is open; repeated presses queue repeated entries.
        leftlight.GetComponent<SpriteRenderer>().sprite = pushed;
        if (canGoLeft)
        {
            inputs.Add("left");
        }
    }

    public void goLeftRemove()
    {
        leftlight.GetComponent<SpriteRenderer>().sprite = notpushed;
        foreach (string d in inputs)
        {
            if (d == "left")
            {
                inputs.Remove(d);
                break;
            }
        }

    }

    public void goRightRemove()
    {
        rightlight.GetComponent<SpriteRenderer>().sprite = notpushed;
        foreach (string d in inputs)
        {
            if (d == "right")
            {
                inputs.Remove(d);
                break;
            }
        }

    }
    public void goRightTouch()
    {
        rightlight.GetComponent<SpriteRenderer>().sprite = pushed;

        if (canGoRight)
        {
            inputs.Add("right");
        }

    }
    /// <summary>
    /// Keeps the total |vx| + |vy| of the ball and shares it out by where the ball struck. The x
    /// part becomes |vx| divided by 1.8 in the quarter width nearest the centre or by 1.4 further
    /// out, with its sign set by the side of the centre. The y part gets the rest, which is never
    /// negative. For a velocity of (3, -4), combVel is 7, and a hit just right of the centre gives
    /// x = 3 / 1.8 ≈ 1.67 and y ≈ 5.33.
    /// </summary>
    private void positionHit()
    {
        Vector3 ballPos = gameManager.Ball.transform.position;
        Vector3 paddlePos = this.transform.position;
        //get the relative distance of the x center of the ball from the paddle
        float diffBallToPaddle = Mathf.Abs(Mathf.Abs(ballPos.x) - Mathf.Abs(paddlePos.x));
        //get the absolute dynamic with of the paddle right now
        float paddleWidth = transform.GetComponentInChildren<SpriteRenderer>().bounds.size.x;
        //Combined velocity
        float combVel = Mathf.Abs(ballRigidBody.velocity.x) + Mathf.Abs(ballRigidBody.velocity.y);

        //full left range
        if (ballPos.x > paddlePos.x && ballPos.x < paddlePos.x + paddleWidth / 4)
        {

            float xRatio = 1f;
            float yRatio = 0.8f;
            float ratioTotal = xRatio + yRatio;
            Vector2 vel = ballRigidBody.velocity;
            vel.x = (Mathf.Abs(vel.x)) / ratioTotal;
            vel.y = combVel - vel.x;
            ballRigidBody.velocity = vel;
        }
        else if (ballPos.x > paddlePos.x + paddleWidth / 4 && ballPos.x <= paddlePos.x + paddleWidth / 2)
        {
            float xRatio = 1f;
            float yRatio = 0.4f;
            float ratioTotal = xRatio + yRatio;
            Vector2 vel = ballRigidBody.velocity;
            vel.x = (Mathf.Abs(vel.x)) / ratioTotal;
            vel.y = (combVel - vel.x);
            ballRigidBody.velocity = vel;

        }
        //full right range reverse direction
        else if (ballPos.x < paddlePos.x && ballPos.x > paddlePos.x - paddleWidth / 4)
        {
            // Left of the centre the x part is forced negative, and Mathf.Abs keeps y as the
            // remainder of the total.
            float xRatio = 1f;
            float yRatio = 0.8f;
            float ratioTotal = xRatio + yRatio;
            Vector2 vel = ballRigidBody.velocity;
            vel.x = -1 * (Mathf.Abs(vel.x)) / ratioTotal;
            vel.y = (combVel - Mathf.Abs(vel.x));
            ballRigidBody.velocity = vel;
        }
        else if (ballPos.x < paddlePos.x + paddleWidth / 4 && ballPos.x >= paddlePos.x - paddleWidth / 2)
        {
            float xRatio = 1f;
            float yRatio = 0.4f;
            float ratioTotal = xRatio + yRatio;
            Vector2 vel = ballRigidBody.velocity;
            vel.x = -1 * (Mathf.Abs(vel.x)) / ratioTotal;
            vel.y = (combVel - Mathf.Abs(vel.x));
            ballRigidBody.velocity = vel;

        }

    }

    /// <summary>
    /// gamePaddleSizeUp counts every pickup, but the grow trigger and the size of 6 apply only
    /// while the paddle is not long, so a second pickup does not retrigger them.
    /// </summary>
    public void SizeInc()
    {

        gameManager.gamePaddleSizeUp++;
        if (!isLong)
        {
            paddleAnim.SetTrigger("Growing");
            gameManager.paddle_Size = 6.0f;
            isLong = true;
        }

    }

    /// <summary>
    /// Sets the normal size of 3 and clears isLong, so a later SizeInc can grow the paddle again.
    /// </summary>
    public void SizeReset()
    {

        paddleAnim.SetTrigger("Shrinking");
        gameManager.paddle_Size = 3.0f;
        isLong = false;

    }

    /// <summary>
    /// Sets size 2 without changing isLong or firing an animation trigger.
    /// </summary>
    public void SizeDec()
    {
        gameManager.paddle_Size = 2.0f;
    }
    /// <summary>
    /// The spawner is switched off for the sweep and back on at the end, and the effect is
    /// destroyed after 0.6 s. Each active child of Brick_Manager with x between -10.7 and 10.7 and
    /// y below 10 is scored and then moved 10 units up instead of being destroyed.
    /// </summary>
    public void lightning()
    {
        int lightningScore = 0;
        int childrenVisited = 0;

        // Increment game analytics
        gameManager.gameLightning++;


        Game_Assets.brickSpawn.SetActive(false);
        GameObject lightningEffect = Instantiate(Lightning, new Vector3(0f, 0f, 0f), Lightning.transform.rotation);
        lightningEffect.GetComponent<Animator>().SetTrigger("Lightning");
        gameManager.soundMngr.playLightningSound();

        Destroy(lightningEffect, 0.6f);

        for (int i = 0; i < Singleton<Game_Manager_Script>.instance.Brick_Manager.transform.childCount; i++)
        {
            if (Singleton<Game_Manager_Script>.instance.Brick_Manager.transform.GetChild(i).transform.position.x <= 10.7f)
            {

                if (Singleton<Game_Manager_Script>.instance.Brick_Manager.transform.GetChild(i).transform.position.x >= -10.7f)
                {

                    if (Singleton<Game_Manager_Script>.instance.Brick_Manager.transform.GetChild(i).transform.position.y < 10 && Singleton<Game_Manager_Script>.instance.Brick_Manager.transform.GetChild(i).gameObject.activeSelf)
                    {
                        // Explosive bricks give 500 points and 5 progress and cracked ones 2
                        // points and 4 progress. Any other brick gives 1 of each per child beyond
                        // its first, so a brick with 4 children adds 3.
                        if (Singleton<Game_Manager_Script>.instance.Brick_Manager.transform.GetChild(i).tag.Contains("Explosive"))
                        {
                            lightningScore += 500;
                            Singleton<Game_Manager_Script>.instance.progress += 5;

                        }
                        else if (Singleton<Game_Manager_Script>.instance.Brick_Manager.transform.GetChild(i).tag.Contains("Cracked"))
                        {
                            lightningScore += 2;
                            Singleton<Game_Manager_Script>.instance.progress += 4;

                        }
                        else
                        {
                            for (int x = 0; x < Singleton<Game_Manager_Script>.instance.Brick_Manager.transform.GetChild(i).childCount - 1; x++)
                            {
                                lightningScore += 1;
                                Singleton<Game_Manager_Script>.instance.progress += 1;
                            }
                        }
                        Singleton<Game_Manager_Script>.instance.Brick_Manager.transform.GetChild(i).Translate(0.0f, 10.0f, 0.0f);
                    }
                }
            }
            // childrenVisited counts every visited child, not just the cleared ones.
            childrenVisited++;

        }

        // A pooled score notifier, when one is available, shows the total at the world origin with
        // full alpha and is passed to turnEmitterOff with 0.6 s.
        if (ParticlePoolingHandler.getScoreNotifier() != null)
        {
            GameObject on_score_spawn = ParticlePoolingHandler.getScoreNotifier();


            on_score_spawn.SetActive(true);
            on_score_spawn.GetComponent<TextMesh>().text = "+" + lightningScore;

            on_score_spawn.GetComponent<On_Score_Spawn_Script>().resetAlpha();
            on_score_spawn.transform.position = new Vector3(0, 0, 0);
            StartCoroutine(ParticlePoolingHandler.turnEmitterOff(0.6f, on_score_spawn));
        }


        // In a bonus phase, a Brick_Manager with any children makes the spawner rerun its bonus
        // check from iteration 0, and progress and bonusBricks are reset to 0 and 100.
        if (PhaseLevelHandler.instance.bonus)
        {
            if (childrenVisited > 0)
            {
                Game_Assets.brickSpawn.gameObject.GetComponent<Brick_Spawner>().bIteration = 0;
                Game_Assets.brickSpawn.gameObject.GetComponent<Brick_Spawner>().CheckBonus();
                gameManager.progress = 0;
                PhaseLevelHandler.instance.bonusBricks = 100;
                childrenVisited = 0;
            }
        }
        Game_Assets.brickSpawn.SetActive(true);
    }
}
