/*
 * Forwards a decoration step to one of six objects: ShowManN passes the image index to that
 * object's UseImageControl.Show, which puts the sprite at that index on its SpriteRenderer and
 * records it as id. Each slot must be assigned and carry a UseImageControl before its method is
 * called, or the call throws.
 */
using UnityEngine;

/// <summary>
/// One cake layer: manN is the layer's decoration of step N.
/// </summary>
public class UseSubGameobject : MonoBehaviour
{
    public GameObject man1;
    public GameObject man2;
    public GameObject man3;
    public GameObject man4;
    public GameObject man5;
    public GameObject man6;

    public void ShowMan1(int id)
    {
        man1.GetComponent<UseImageControl>().Show(id);
    }

    public void ShowMan2(int id)
    {
        man2.GetComponent<UseImageControl>().Show(id);
    }

    public void ShowMan3(int id)
    {
        man3.GetComponent<UseImageControl>().Show(id);
    }

    public void ShowMan4(int id)
    {
        man4.GetComponent<UseImageControl>().Show(id);
    }

    public void ShowMan5(int id)
    {
        man5.GetComponent<UseImageControl>().Show(id);
    }

    public void ShowMan6(int id)
    {
        man6.GetComponent<UseImageControl>().Show(id);
    }
}
