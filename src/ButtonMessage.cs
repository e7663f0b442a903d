/*
 * Hooks the Button's click so that it sends magnetSwitch to the object tagged Ball, looked up on
 * each click.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonMessage : MonoBehaviour {

    private Button button;

	// Use this for initialization
	void Start () {


        button = this.gameObject.GetComponent<Button>();
        button.onClick.AddListener(() => Click());

        tag = this.transform.tag;


    }

    void Click() {
        GameObject.FindGameObjectWithTag("Ball").SendMessage("magnetSwitch");
    }
}
