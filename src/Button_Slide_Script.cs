/*
 * Lets the player drag this object horizontally between x = -1.65 and 1.65, keeping the grab
 * offset so the object doesn't jump to the pointer.
 */
using UnityEngine;

public class Button_Slide_Script : MonoBehaviour {
    private Vector3 screenPoint;  
    private Vector3 offset;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnMouseDown() {
        // Bounds check from start position
        if (transform.position.x > -1.65f) {
            if (transform.position.x < 1.65f) {

            screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);

            offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
            }
        }
    }

    /// <summary>
    /// At a clamp limit the strict checks fail, so a drag nudges the object 0.1 inward. From 1.65
    /// it goes to 1.55, and normal dragging resumes on the next event.
    /// </summary>
    private void OnMouseDrag() {
        // Bounds check from start position
        if (transform.position.x > -1.65f && transform.position.x < 1.65f) {
            // Reuses the y and depth from the press, so only horizontal pointer motion counts.
            Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, screenPoint.y, screenPoint.z);

                

            Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
            curPosition.x = Mathf.Clamp(curPosition.x, -1.65f, 1.65f);
            transform.position = curPosition;
        }
        else if (transform.position.x <= -1.65f)
            transform.position += new Vector3(0.1f, 0, 0f);
        else
            transform.position -= new Vector3(0.1f, 0, 0f);

    }



}
