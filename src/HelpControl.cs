/*
 * Pulses the object's x and y scale without stopping, between about 1.0 and 1.15, reversing at
 * each bound at a third of a unit per second.
 */
using UnityEngine;

public class HelpControl : MonoBehaviour
{
    private int scaleDirection;

    private void Start()
    {
        scaleDirection = 1;
    }

    // Update is called once per frame
    private void Update()
    {
        Vector3 scale = transform.localScale;
        if (scale.y >= 1.15f)
        {
            scaleDirection = -1;
        }
        if (scale.y <= 1.0f)
        {
            scaleDirection = 1;
        }
        scale.y += scaleDirection*Time.deltaTime/3.0f;
        scale.x += scaleDirection*Time.deltaTime/3.0f;
        transform.localScale = scale;
    }
}
