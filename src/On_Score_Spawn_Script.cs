/*
 * Makes a score popup drift upward at 0.5 units per second while it fades. Alpha starts at 1 and
 * loses 0.5 per second, so the popup is transparent after 2 seconds. resetAlpha restores full
 * opacity when the object is reused.
 */
using UnityEngine;

public class On_Score_Spawn_Script : MonoBehaviour
{
    private float alpha;
    private float life_loss;
    private Renderer thisRenderer;

    // Use this for initialization
    void Start()
    {
        alpha = 1.0f;
        life_loss = 0.5f;
        thisRenderer = GetComponent<Renderer>();

    }

    void Update()
    {
        transform.Translate(new Vector3(0.0f, 0.5f, 0.0f) * Time.deltaTime);
        alpha -= Time.deltaTime * life_loss;
        thisRenderer.material.color = new Color(thisRenderer.material.color.r, thisRenderer.material.color.g, GetComponent<Renderer>().material.color.b, alpha);
    }

    public void resetAlpha()
    {
        alpha = 1f;
    }

}
