/*
 * Sets the main camera's aspect ratio to scalesize (5:3 by default) at start. Each Escape press
 * then toggles the action object on or off, if one is assigned.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public GameObject action;
    private bool checkPlay = false;
    public float scalesize = 5/3f;

    private void Start()
    {
		Camera.main.aspect = scalesize;
        
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (action != null)
            {
                if (action.activeSelf)
                {
                    action.SetActive(false);
                }
                else
                {
                    action.SetActive(true);
                }
            }
        }
    }
}
