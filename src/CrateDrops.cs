/*
 * A falling upgrade crate. On start it rolls an upgrade whose range widens with the phase, shows
 * that upgrade's sprite and removes itself after five seconds. When the paddle touches it, the
 * sprite identifies the upgrade, and ShowTutorial applies the matching effect. The first pickup of
 * each upgrade also shows a tutorial, sets its Game_Assets flag and writes "True" to the save
 * data, so the tutorial appears only while that flag is false.
 */
using UnityEngine;

public class CrateDrops : MonoBehaviour {

    /// <summary>
    /// There are seven slots but only six are filled; upgradeIndex never reaches 5 or 6.
    /// </summary>
    Sprite[] sprites = new Sprite[7];




    private int upgradeIndex;
    private int randomizer;
    private Ball_Behaviour ballScript;
    private SpriteRenderer thisRenderer;
    GameObject[] allDrops;
    private bool overlapping;
    Collider2D otherCol;




    void Start () {
       



        sprites[0] = Game_Assets.ballFast;
        sprites[1] = Game_Assets.paddleBig;
        sprites[2] = Game_Assets.ballSlow;
        sprites[3] = Game_Assets.addLife;
        sprites[4] = Game_Assets.lightningBolt;
        sprites[5] = Game_Assets.fireball;

        print(Game_Manager_Script.instance.phases);

        // Indices follow the sprites array. Below phase 5 only 0 to 2 are possible: faster ball,
        // big paddle and slower ball. Phases 5 and 6 add 3 (life), and from phase 7 on, 4
        // (lightning) is also possible.
        if (Game_Manager_Script.instance.phases < 5) {
            upgradeIndex = UnityEngine.Random.Range(0, 3);
        }
        else if (Game_Manager_Script.instance.phases < 7) {
            upgradeIndex = UnityEngine.Random.Range(0, 4);

        }
        else {
            upgradeIndex = UnityEngine.Random.Range(0, 5);

        }


        // If life
        if (upgradeIndex == 3) {
            Debug.Log("Should have been life, randomized!");
            randomizer = UnityEngine.Random.Range(1, 3);
            if (randomizer == 2) {
                upgradeIndex = 3;
            }
            else {
                upgradeIndex = UnityEngine.Random.Range(0, 2);
            }

        }

        

        GetComponent<SpriteRenderer>().sprite = sprites[upgradeIndex];
        // An uncaught crate is removed after five seconds.
        Destroy(gameObject, 5);


        // Cached for OnTriggerEnter2D, which reads the sprite to tell the upgrades apart.
        thisRenderer = GetComponent<SpriteRenderer>();



    }

    // Update is called once per frame
    void Update () {
		
	}

    void OnTriggerEnter2D(Collider2D col) {
        if (col.tag == "Paddle") {

            Game_Manager_Script.instance.soundMngr.playDropSound();

            // The upgrade is recovered by comparing the sprite against the Game_Assets sprites.
            // Each text passed on must match a case label in ShowTutorial exactly, or nothing is
            // applied.
            if (thisRenderer.sprite == Game_Assets.ballFast) {
                ShowTutorial("UPGRADE\nFASTER BALL", Game_Assets.ballFast);
            }
            else if(thisRenderer.sprite == Game_Assets.lightningBolt) {
                ShowTutorial("UPGRADE\nLIGHTNING", Game_Assets.lightningBolt);
            }
            else if(thisRenderer.sprite == Game_Assets.paddleBig) {
                ShowTutorial("UPGRADE\nLONGER PADDLE", Game_Assets.paddleBig);
            }
            else if(thisRenderer.sprite == Game_Assets.fireball) {
                ShowTutorial("UPGRADE\nFIREBALL", Game_Assets.fireball);
            }
            else if(thisRenderer.sprite == Game_Assets.ballSlow) {
                ShowTutorial("UPGRADE\nSLOWER BALL", Game_Assets.ballSlow);
            }
            else if(thisRenderer.sprite == Game_Assets.addLife) {
                ShowTutorial("UPGRADE\nADD LIFE", Game_Assets.addLife);
            }



            // The crate is removed after any paddle touch, even if its sprite matched none of the
            // upgrades.
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Branches on the text. Every case applies its upgrade. If the upgrade's Game_Assets flag is
    /// still false, the case also shows the tutorial, sets the flag and saves it. Apart from the
    /// tutorial, the first-time and already-seen paths make the same calls.
    /// </summary>
    void ShowTutorial(string upgradeText, Sprite upgradeImg) {

        switch (upgradeText) {
            case "UPGRADE\nFASTER BALL":

                if (Game_Assets.ballFasterBool == true) {
                    // Both speed upgrades use the "speed" key with ballPowerUpMaxTime, while the
                    // fireball uses its own key with fireballMaxTime.
                    UpgradeHandler.BallPowerUp(Game_Manager_Script.instance.ballPowerUpMaxTime, "speed", Game_Assets.ballFast);
                    Game_Manager_Script.instance.ballScript.SpeedInc();
                }
                else {
                    Game_Manager_Script.instance.UI_Mngr_Script.UpgradeTutorial(upgradeText, upgradeImg);

                    UpgradeHandler.BallPowerUp(Game_Manager_Script.instance.ballPowerUpMaxTime, "speed", Game_Assets.ballFast);
                    Game_Manager_Script.instance.ballScript.SpeedInc();

                    Game_Assets.ballFasterBool = true;
                    // Expects a child element named SpeedUp under the save document's root. The
                    // other cases write Lightning, PaddleBig, Fireball, SlowDown and LifeAdd the
                    // same way.
                    Game_Assets.saveData.DocumentElement.SelectSingleNode("SpeedUp").InnerXml = "True";

                    Game_Assets.saveDataToFile();
                }


                
                break;
            case "UPGRADE\nLIGHTNING":

                if (Game_Assets.lightningBool == true) {
                    Game_Manager_Script.instance.paddleMovement.lightning();
                    // Lightning also starts a screen shake through the ball script, on both paths.
                    Game_Manager_Script.instance.ballScript.StartShake();

                }
                else {
                    Game_Manager_Script.instance.paddleMovement.lightning();

                    // Start the screen shake
                    Game_Manager_Script.instance.ballScript.StartShake();
                    Game_Manager_Script.instance.UI_Mngr_Script.UpgradeTutorial(upgradeText, upgradeImg);

                    Game_Assets.lightningBool = true;
                    Game_Assets.saveData.DocumentElement.SelectSingleNode("Lightning").InnerXml = "True";

                    Game_Assets.saveDataToFile();
                }



                break;
            case "UPGRADE\nLONGER PADDLE":

                if (Game_Assets.paddleSizeUpBool == true) {
                    // The paddle upgrade goes through PaddlePowerUp with paddlePowerUpMaxTime
                    // instead of the ball timer.
                    UpgradeHandler.PaddlePowerUp(Game_Manager_Script.instance.paddlePowerUpMaxTime, Game_Assets.paddleBig);
                    Game_Manager_Script.instance.paddleMovement.SizeInc();
                }

                else {
                    UpgradeHandler.PaddlePowerUp(Game_Manager_Script.instance.paddlePowerUpMaxTime, Game_Assets.paddleBig);
                    Game_Manager_Script.instance.paddleMovement.SizeInc();
                    Game_Manager_Script.instance.UI_Mngr_Script.UpgradeTutorial(upgradeText, upgradeImg);



                    Game_Assets.paddleSizeUpBool = true;
                    Game_Assets.saveData.DocumentElement.SelectSingleNode("PaddleBig").InnerXml = "True";

                    Game_Assets.saveDataToFile();
                }

                
                
                break;
            case "UPGRADE\nFIREBALL":

                 if (Game_Assets.fireBallBool) {
                    UpgradeHandler.BallPowerUp(Game_Manager_Script.instance.fireballMaxTime, "fireball", Game_Assets.fireball);
                    Game_Manager_Script.instance.ballScript.enableFire();
                }
                else {
                    Game_Manager_Script.instance.UI_Mngr_Script.UpgradeTutorial(upgradeText, upgradeImg);


                    UpgradeHandler.BallPowerUp(Game_Manager_Script.instance.fireballMaxTime, "fireball", Game_Assets.fireball);
                    Game_Manager_Script.instance.ballScript.enableFire();

                    Game_Assets.fireBallBool = true;
                    Game_Assets.saveData.DocumentElement.SelectSingleNode("Fireball").InnerXml = "True";
                    Game_Assets.saveDataToFile();



                }
                
                
                break;
            case "UPGRADE\nSLOWER BALL":


                if (Game_Assets.ballSlowerBool == true) {
                    UpgradeHandler.BallPowerUp(Game_Manager_Script.instance.ballPowerUpMaxTime, "speed", Game_Assets.ballSlow);
                    Game_Manager_Script.instance.ballScript.SpeedDec();

                }

                else {
                    Game_Manager_Script.instance.UI_Mngr_Script.UpgradeTutorial(upgradeText, upgradeImg);
                    UpgradeHandler.BallPowerUp(Game_Manager_Script.instance.ballPowerUpMaxTime, "speed", Game_Assets.ballSlow);
                    Game_Manager_Script.instance.ballScript.SpeedDec();
                    Game_Assets.ballSlowerBool = true;
                    Game_Assets.saveData.DocumentElement.SelectSingleNode("SlowDown").InnerXml = "True";
                    Game_Assets.saveDataToFile();
                }

                
                
                break;
            case "UPGRADE\nADD LIFE":
                


                if (Game_Assets.addLifeBool == true) {
                    // Adding a life starts no timed power-up, unlike the other upgrades.
                    Game_Manager_Script.instance.ballScript.addLife();
                }

                else {
                    Game_Manager_Script.instance.UI_Mngr_Script.UpgradeTutorial(upgradeText, upgradeImg);

                    Game_Manager_Script.instance.ballScript.addLife();


                    Game_Assets.addLifeBool = true;
                    Game_Assets.saveData.DocumentElement.SelectSingleNode("LifeAdd").InnerXml = "True";
                    Game_Assets.saveDataToFile();
                }
                break;
            // Any other text does nothing.
            default:
                break;
        }



    }
}
