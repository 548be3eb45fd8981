/*
 * Lets the player drag the object up and down. While the mouse is held after pressing on the
 * object, its y follows the pointer's world y, converted through the main camera.
 */
using UnityEngine;

public class Noisoi : MonoBehaviour
{
    private bool status;

    private void Start()
    {
    }

    private void Update()
    {
        if (status)
        {
            Vector3 posTemp = transform.position;
            posTemp.y = Camera.main.ScreenToWorldPoint(Input.mousePosition).y;
            transform.position = posTemp;
        }
    }

    private void OnMouseDown()
    {
        status = true;
    }

    private void OnMouseUp()
    {
        status = false;
    }
}
