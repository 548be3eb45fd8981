/*
 * Drives a character's Animator through named moods. Start sends a message named after
 * curentState, and other scripts send the same names. Each receiver sets the Animator's "state"
 * integer and, when sound is on, plays its clip. Binhthuong returns the Animator to state 0 and
 * stops every assigned clip.
 */
using UnityEngine;

public class CharacterController : MonoBehaviour
{
    /// <summary>
    /// Enum values are not the Animator numbers: Cuoi is 1 here but sets state 3, and Khoc is 0 but
    /// sets state 1.
    /// </summary>
    public enum State
    {
        Khoc = 0,
        Cuoi = 1,
        Binhthuong = 2,
        An = 3,
        Uong = 4,
		Meu=5,
		BTMeu=6
    }

    public AudioSource khoc;
    public AudioSource cuoi;
    public AudioSource an;
    public GameObject obCuoi;
    public GameObject obKhoc;
    private Animator ani;
    public State curentState = State.Binhthuong;
    public AudioSource uong;

    private void Start()
    {
        ani = GetComponent<Animator>();
        // Must come after ani is fetched, since every receiver writes to it.
        gameObject.SendMessage(curentState.ToString(), SendMessageOptions.DontRequireReceiver);
    }

    private void Update()
    {
    }

	public void BTMeu(){
		ani.SetInteger ("state", 6);
	}
	public void Meu(){
		ani.SetInteger ("state", 5);
	}
    public void Khoc()
    {
        ani.SetInteger("state", 1);
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            khoc.Play();
        }
    }

    public void Cuoi()
    {
        ani.SetInteger("state", 3);
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            cuoi.Play();
        }
    }

    public void Binhthuong()
    {
        ani.SetInteger("state", 0);
        if (cuoi != null)
        {
            cuoi.Stop();
        }
        if (khoc != null)
        {
            khoc.Stop();
        }
        if (an != null)
        {
            an.Stop();
        }

        if (uong != null)
        {
            uong.Stop();
        }
    }

    public void An()
    {
        ani.SetInteger("state", 2);
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            an.Play();
        }
    }

    public void Uong()
    {
        ani.SetInteger("state", 4);
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            uong.Play();
        }
    }
}
