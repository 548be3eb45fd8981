using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// Control gameobject script
/// </summary>
public class ActionController : MonoBehaviour 
{
    
	/// <summary>
	/// Member names are sent by name through SendMessage in OnMouseUpAsButton, so each must match a
	/// method name. A member with no method does nothing.
	/// </summary>
	public enum State
	{
		RunAnimation,		// run animation
		RunAction,			// running for object inside
		NextHelp,			// running gameobject help - set action is null
		RunActionChangeImage,
		ChangePosAndImage,
		ChangeZ,
		Visiable,
		ShowObject,
		HiddenObject,
        Next,
        Home,
        HiddenAndShow,
		Yes,
		No,
		ChoseLevel,
		CreateObject,
	}
    public enum TypeHelp
    { 
        Scale=0, // click vao to 1 thich thuoc
        Chi = 1, // chi den 1 cho
        /// <summary>
        /// Only Keo drags, and it never sends the state message on click.
        /// </summary>
        Keo=2,
    }
	public State curentState;			// action to setting

	public bool drap;					// drap
	public int value;					// value for animation
	public bool playSoundAwake;

    private Vector3 saveScale;
    public AudioSource source;
    public TypeHelp currenHelp = TypeHelp.Chi;
    private bool statusDrap;
    private bool statusHelp; // finish
    
    public Vector3 begin;
    public Vector3 end;
    public bool startHelp;

    public string checkTag;
    private Vector3 savePos;
    public bool playSound;
	
	
	public GameObject obNext;			// ob next of current object
	public GameObject obHelp;			// ob Help of current object
	public GameObject[] obAction;		// object what is set action
    public GameObject effect;
    public bool playEffect;
    // Use this for initialization
	private void Start () 
	{
        // set status help
        savePos = transform.position;
		
		if(startHelp) // hien thi help
		{
            IsHelp();
		}
        if (currenHelp == TypeHelp.Keo)
        {
            HelpDrap();
        }
		saveScale = transform.localScale;

        if(PlayerPrefs.GetInt("Sound")==0)
        {
            if (playSoundAwake)// sound
            {
                source.Play();
            }
        }
	}

    private void Update()
    {
        if(statusDrap) // keo tha
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            pos.z = transform.position.z;
            transform.position = pos;
        }
    }

    private void OnMouseDown()
    {
        if(currenHelp==TypeHelp.Keo)
        {
            statusDrap = true;
        }
    }
	private void OnMouseUp () 
	{
        // check status 
        if (currenHelp == TypeHelp.Keo)
        {
            statusDrap = false;
            transform.position = savePos;
        }
	}

	private void OnMouseUpAsButton () 
	{
        // check status 
        if (currenHelp == TypeHelp.Keo)
        {
            return;
        }
		// hidden hand
		if (obHelp != null)
			obHelp.SetActive(false);

		// rerun scale
		transform.localScale = saveScale;
		
		// send message to action 
		gameObject.SendMessage(curentState.ToString(),SendMessageOptions.DontRequireReceiver);
	}

    /// <summary>
    /// help drap item
    /// </summary>
    private void HelpDrap ()
    {
        // Each pass restarts the hand at begin and slides it to end over 1.5 s. It loops from
        // OnComplete while statusHelp stays false.
        if(statusHelp==false)
        {
            // set Origin position
            obHelp.transform.position = begin;
   
            // create parmer
            TweenParms parms = new TweenParms().Prop("position", end).Ease(EaseType.EaseInSine);

            HOTween.To(obHelp.transform, 1.5f, parms).ApplyCallback(CallbackType.OnComplete, HelpDrap);
        }
        
    }

    /// <summary>
    /// check status - and play Sound
    /// </summary>
	private void IsHelp () 
	{
        // status 
        // set status 
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            if (playSound == true)
            {
                source.Play();
            }
        }
        if (collider2D != null)
        {
            collider2D.enabled = true;
        }
        if (obHelp != null)
        {
            obHelp.SetActive(true);
        }
		
		if(drap) // keo detect
		{
			HelpDrap();
		}
	}

	private void OnTriggerEnter2D (Collider2D other) 
	{
		if(other.gameObject.tag == checkTag)
		{
			// A touched object tagged checkTag is hidden straight away, with no message sent.
			other.gameObject.SetActive(false);
		}
	}


    private void HiddenOther () 
	{
	}
    
    private void RunAnimation () 
	{
		GetComponent<Animator>().SetInteger("state",value);
	}

	private void DeactiveBox () 
	{
		gameObject.collider2D.enabled = false;
 
	}

    private void NextHelp()
    {
        // IsHelp on obNext switches on its collider and hint hand, handing the turn to it.
        obNext.SendMessage("IsHelp", SendMessageOptions.DontRequireReceiver);
        if(playEffect)
        {
            Instantiate(effect);
        }
        if(source!=null)
        {
            if (PlayerPrefs.GetInt("Sound") == 0 && playSound==false)
            {
                source.Play();
            }
        }
  
    }

    private void ShowActionObject()
    {
        // Only the first entry is shown.
        obAction[0].SetActive(true);
    }
	
}
