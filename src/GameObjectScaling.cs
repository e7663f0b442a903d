/*
 * After the "Game" or "Vertical" scene loads, copies the wall, bumper and tutorial references from
 * Game_Assets and positions them against the screen edges. The walls go just outside the left and
 * right edges at mid-height, and the bumpers go in the bottom corners. The tutorial markers take
 * the bumper positions, but only when swipe mode is off. Every object ends at z = 5.
 */
using UnityEngine;

public class GameObjectScaling : MonoBehaviour 
{
    /// <summary>
    /// These fields are refreshed on each qualifying scene load; other scenes leave them unchanged.
    /// </summary>
    GameObject leftWall;
    GameObject rightWall;
    GameObject UIBumperLeft;
    GameObject UIBumperRight;
    GameObject tutorialRight;
    GameObject tutorialLeft;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
   
    }

    void OnLevelWasLoaded()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game" || UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Vertical")
        { 
            getGameObjects();
            scaleObjects();
        }
    }

    void getGameObjects()
    {
        leftWall = Game_Assets.leftWall;
        rightWall = Game_Assets.rightWall;
        UIBumperLeft = Game_Assets.UIBumperLeft;
        UIBumperRight = Game_Assets.UIBumperRight;
        tutorialLeft = Game_Assets.tutorialLeft;
        tutorialRight = Game_Assets.tutorialRight;
    }

    void scaleObjects()
    {
        // x = 0 and x = Screen.width map to the left and right screen edges; Screen.height / 2 is
        // integer division, so a height of 1081 gives 540.
        Vector3 leftPositionWall = Camera.main.ScreenToWorldPoint(new Vector3(0, Screen.height / 2, 0));
        Vector3 rightPositionWall = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2, 0));

        // Treats localScale.x as the wall's width and pushes each wall out by half of it, so the
        // wall lies outside the view with its inner side on the edge; a scale of 2 moves it one
        // unit.
        leftPositionWall.x -=  leftWall.transform.localScale.x/2; 
        rightPositionWall.x += rightWall.transform.localScale.x/2; 

        Vector3 leftPositionBumper = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
        Vector3 rightPositionBumper = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));

        // Raising each bumper by half its rendered height puts its bottom on the screen's bottom
        // edge.
        leftPositionBumper.y += UIBumperLeft.GetComponent<SpriteRenderer>().bounds.size.y / 2;
        rightPositionBumper.y += UIBumperRight.GetComponent<SpriteRenderer>().bounds.size.y / 2;

        // Both corners move inward by half of UIBumperRight's rendered width.
        leftPositionBumper.x += UIBumperRight.GetComponent<SpriteRenderer>().bounds.size.x / 2;
        rightPositionBumper.x -= UIBumperRight.GetComponent<SpriteRenderer>().bounds.size.x / 2;

        // Vector3 is a struct, so these are independent copies taken after the bumper offsets, and
        // the markers share the bumper centres.
        Vector3 tutLeft = leftPositionBumper;
        Vector3 tutRight = rightPositionBumper;

        // Depth is overwritten after all the screen math, so the camera's depth never reaches the
        // final positions.
        leftPositionWall.z = 5.0f;
        rightPositionWall.z = 5.0f;
        leftPositionBumper.z = 5.0f;
        rightPositionBumper.z = 5.0f;

        tutLeft.z = 5.0f;
        tutRight.z = 5.0f;
        leftWall.transform.position = leftPositionWall;
        rightWall.transform.position = rightPositionWall;
        UIBumperRight.transform.position = rightPositionBumper;
        UIBumperLeft.transform.position = leftPositionBumper;

        if (!Singleton<Game_Manager_Script>.instance.swipe_On)
        {
            tutorialLeft.transform.position = tutLeft;
            tutorialRight.transform.position = tutRight;
        }
    }
}
