/*
 * Puts a given sprite, such as a camera capture, on the duplicate's SpriteRenderer and turns
 * shadow on.
 */
using UnityEngine;

public class ImageControl : MonoBehaviour
{
    public GameObject duplicate;
    public GameObject shadow;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void Show(Sprite sprite)
    {
        duplicate.GetComponent<SpriteRenderer>().sprite = sprite;
        shadow.SetActive(true);
    }
}
