using UnityEngine;

public class NenController : MonoBehaviour
{
    public GameObject[] sub;

    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Switches every sub-object to the same image index.
    /// </summary>
    public void Show(int index)
    {
        for (int i = 0; i < sub.Length; i++)
        {
            sub[i].GetComponent<UseImageControl>().Show(index);
        }
    }
}
