/*
 * Shows one level button as unlocked or locked, based on the saved "Level" value, which is checked
 * once on the first Update. Unlocked buttons show image 0 on every child, become clickable and
 * repeat a jump animation. Locked buttons show image 1 and lose their collider. Clicking stores
 * the level as "Scene" and sends the object tagged "Xe" moving toward moc.
 */
using UnityEngine;

public class LevelController : MonoBehaviour
{
    public int level;
    public int moc;
    private bool status;
    private Animator ani;
    private float sec = 0;

    private void Start()
    {
        ani = GetComponent<Animator>();
    }

    private void Update()
    {
        if (!status)
        {
            SetProperties();
        }
    }

    private void SetProperties()
    {
        if (PlayerPrefs.GetInt("Level", 1) >= level)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.GetComponent<UseImageControl>().Show(0);
            }
            collider2D.enabled = true;
            // The first jump comes after level*3-2 seconds, then one every saved Level*3 seconds;
            // level 2 with Level 4 saved jumps at 4 s and then every 12 s.
            InvokeRepeating("Jump", level*3 -2, PlayerPrefs.GetInt("Level", 1)*3);
        }
        else
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.GetComponent<UseImageControl>().Show(1);
            }
            collider2D.enabled = false;
        }
        status = true;
    }

    private void OnMouseEnter()
    {
        transform.GetChild(0).localScale = new Vector3(1.2f, 1.2f, 1f);
    }

    private void OnMouseExit()
    {
        transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
    }

    private void OnMouseUpAsButton()
    {
        transform.GetChild(0).localScale = new Vector3(1f, 1f, 1f);
        PlayerPrefs.SetInt("Scene", level);
		GameObject xe = GameObject.FindGameObjectWithTag("Xe");
		xe.GetComponent<XeMove>().finish = moc;
		xe.GetComponent<XeMove>().Move();
    }

	void Jump(){
		ani.SetInteger("state",1);
	}

	void SetDefaultState(){
		ani.SetInteger("state",0);
	}
}
