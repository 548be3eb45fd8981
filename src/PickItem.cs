/*
 * On click, shows image index on obRun through whichever of UseImageControl or NenController it
 * has, possibly both; NenController passes the index to every sub-object. The effect prefab is
 * then spawned.
 */
using UnityEngine;

public class PickItem : MonoBehaviour {
    public GameObject obRun;
    public int index;
    public GameObject effect;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnMouseUpAsButton()
    {
        if (obRun.GetComponent<UseImageControl>() != null)
        {
            obRun.GetComponent<UseImageControl>().Show(index);
        }

        if (obRun.GetComponent<NenController>() != null)
        {
            obRun.GetComponent<NenController>().Show(index);
        }

        Instantiate(effect);
    }
}
