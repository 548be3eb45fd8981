using UnityEngine;

/// <summary>
/// Holds the object's images and shows one of them on its SpriteRenderer; id is the one shown.
/// </summary>
public class UseImageControl : MonoBehaviour
{
    public Sprite[] images;
    public int id;

    public void Show(int index)
    {
        id = index;
        GetComponent<SpriteRenderer>().sprite = images[index];
    }

    public void Show1()
    {
        Show(1);
    }

    public void Show2()
    {
        Show(2);
    }

    public void Show3()
    {
        Show(3);
    }
}
