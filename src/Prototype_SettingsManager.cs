/*
 * A settings menu that copies the game manager's paddle speed, paddle size, swipe toggle and
 * minimum ball speed into its controls on start. It shows the slider values every frame. On
 * startGame it writes the controls back to the game manager, hides its canvas and loads the Game
 * scene one second later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class Prototype_SettingsManager : MonoBehaviour
{
    [SerializeField]
    GameObject swipeOn;
    [SerializeField]
    GameObject paddleSpeed;
    [SerializeField]
    GameObject paddleSize;
    [SerializeField]
    GameObject ballSize;
    /// <summary>
    /// Label objects, matched by exact name in displaySliderValues; any other name is ignored.
    /// </summary>
    [SerializeField]
    GameObject[] settingsValues;

    // Use this for initialization
    void Start()
    {
        getManagerSettings();
    }
	
	// Update is called once per frame
	void Update ()
    {
        displaySliderValues();
    }

    private void checkSettings()
    {
        Singleton<Game_Manager_Script>.instance.paddle_Speed = paddleSpeed.GetComponentInChildren<Slider>().value;
        Singleton<Game_Manager_Script>.instance.paddle_Size = paddleSize.GetComponentInChildren<Slider>().value;
        Singleton<Game_Manager_Script>.instance.swipe_On = swipeOn.GetComponent<Toggle>().isOn;
        // The slider under ballSize feeds minBallSpeed.
        Singleton<Game_Manager_Script>.instance.minBallSpeed = ballSize.GetComponentInChildren<Slider>().value;
    }

    public void startGame()
    {
        checkSettings();
        gameObject.GetComponent<Canvas>().enabled = false;
        // Invoke finds the method by its name string, so renaming loadLevel breaks this call
        // without a compile error. The one-second delay is counted in game time.
        Invoke("loadLevel", 1);
    }

    private void loadLevel()
    {
        SceneManager.LoadScene("Game");
    }

    private void getManagerSettings()
    {
        paddleSpeed.GetComponentInChildren<Slider>().value = Singleton<Game_Manager_Script>.instance.paddle_Speed;
        paddleSize.GetComponentInChildren<Slider>().value = Singleton<Game_Manager_Script>.instance.paddle_Size;
        swipeOn.GetComponent<Toggle>().isOn = Singleton<Game_Manager_Script>.instance.swipe_On;
        ballSize.GetComponentInChildren<Slider>().value = Singleton<Game_Manager_Script>.instance.minBallSpeed;
    }

    /// <summary>
    /// Runs every frame, so labels follow the sliders live, even before startGame stores the
    /// values.
    /// </summary>
    private void displaySliderValues()
    {
        if (settingsValues.Length != 0)
        {
            foreach (GameObject obj in settingsValues)
            {
                if (obj.name == "Paddle_SpeedValue")
                {
                    obj.GetComponent<Text>().text = paddleSpeed.GetComponentInChildren<Slider>().value.ToString();
                }
                else if (obj.name == "PaddleSizeValue")
                {
                    obj.GetComponent<Text>().text = paddleSize.GetComponentInChildren<Slider>().value.ToString();
                }
                else if (obj.name == "Ball_SpeedValue")
                {
                    obj.GetComponent<Text>().text = ballSize.GetComponentInChildren<Slider>().value.ToString();
                }
            }
        }
    }
}
