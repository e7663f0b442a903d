/*
 * Reads keyboard and touch input in one static call and turns it into game actions on objects
 * reached through the Game_Manager_Script singleton and PhaseLevelHandler.instance. Held arrow
 * keys steer the paddle, and the jump button and new touches launch the ball. Single key presses
 * switch level or apply an upgrade, pairing an UpgradeHandler call with the matching change on the
 * ball or paddle. Between calls only the UI manager field is kept, so each check stands alone and
 * several keys can act in the same call.
 */
using UnityEngine;


public static class Input_Control_Handler 
{
    private static Vector3 touchStart;
    private static Vector3 touchEnd;
    private static Game_UI_Manager gameUI;
    
    public static void userControls()
    {
        // Re-read on every call, so it matches whatever the singleton holds at that moment.
        gameUI = Singleton<Game_Manager_Script>.instance.UI_Mngr_Script;

        // GetKey is true on every frame the key is held, giving continuous steering; the checks
        // from the jump button on fire once per press.
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            Singleton<Game_Manager_Script>.instance.paddleMovement.GoLeft(Singleton<Game_Manager_Script>.instance.paddle);
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            Singleton<Game_Manager_Script>.instance.paddleMovement.GoRight(Singleton<Game_Manager_Script>.instance.paddle);
        }
        
        if (Input.GetButtonDown("Jump"))
        {
            Singleton<Game_Manager_Script>.instance.ballScript.ballLaunch(new Vector2(1.0f,0.5f));
        }

        // nextLevel is set first, since startTransition takes no argument and can only pick the
        // target up from that field.
        if (Input.GetKeyDown(KeyCode.F))
        {
            PhaseLevelHandler.instance.nextLevel = "Forest";
            PhaseLevelHandler.instance.startTransition();
        }
        
        if (Input.GetKeyDown(KeyCode.S))
        {
            PhaseLevelHandler.instance.nextLevel = "Space";
            PhaseLevelHandler.instance.startTransition();

        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            PhaseLevelHandler.instance.nextLevel = "Desert";
            PhaseLevelHandler.instance.startTransition();
        }
        if (Input.GetKeyDown(KeyCode.K))
        {
            PhaseLevelHandler.instance.nextLevel = "Sky";
            PhaseLevelHandler.instance.startTransition();
        }

        // Each upgrade key registers the effect with UpgradeHandler and then applies it to the
        // ball or paddle directly.
        if (Input.GetKeyDown(KeyCode.B))
        {
            UpgradeHandler.BallPowerUp(Singleton<Game_Manager_Script>.instance.fireballMaxTime, "fireball", Game_Assets.fireball);
            Singleton<Game_Manager_Script>.instance.ballScript.enableFire();
        }
        if (Input.GetKeyDown(KeyCode.P))
        {
            UpgradeHandler.PaddlePowerUp(-3f, Game_Assets.paddleSmall);
            Singleton<Game_Manager_Script>.instance.paddleMovement.SizeDec();
        }
        if (Input.GetKeyDown(KeyCode.L))
        {
            Singleton<Game_Manager_Script>.instance.paddleMovement.lightning();
            Singleton<Game_Manager_Script>.instance.ballScript.StartShake();
        }
        if (Input.GetKeyDown(KeyCode.I))
        {
            UpgradeHandler.PaddlePowerUp(Singleton<Game_Manager_Script>.instance.paddlePowerUpMaxTime, Game_Assets.paddleBig);
            Singleton<Game_Manager_Script>.instance.paddleMovement.SizeInc();
        }
        if (Input.GetKeyDown(KeyCode.Z))
        {
            UpgradeHandler.BallPowerUp(Singleton<Game_Manager_Script>.instance.ballPowerUpMaxTime, "speed", Game_Assets.ballFast);
            Singleton<Game_Manager_Script>.instance.ballScript.SpeedInc();
        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            UpgradeHandler.BallPowerUp(Singleton<Game_Manager_Script>.instance.ballPowerUpMaxTime, "speed", Game_Assets.ballSlow);
            Singleton<Game_Manager_Script>.instance.ballScript.SpeedDec();
        }
        if(Input.GetKeyDown(KeyCode.U))
        {
            gameUI.UpgradeTutorial("UPGRADE\n\nFASTER BALL", Game_Assets.ballFast);
        }
        // Only touches in the Began phase count, so a held finger launches once. Screen.width/2 is
        // integer division: for a width of 1081 the split is at 540, and a touch exactly at 540
        // launches nothing.
        foreach(Touch singleTouch in Input.touches)
        {
            if(singleTouch.phase == TouchPhase.Began)
            {
                if(singleTouch.position.x > Screen.width/2)
                {
                    // The right half launches up and to the right with a rise of 0.7 per unit
                    // across, steeper than the jump button's 0.5.
                    Singleton<Game_Manager_Script>.instance.ballScript.ballLaunch(new Vector2(1.0f,0.7f));
                }
                else if (singleTouch.position.x < (Screen.width/2))
                {
                    Singleton<Game_Manager_Script>.instance.ballScript.ballLaunch(new Vector2(-1.0f,0.7f));
                }                
            }
        }
    }
}
