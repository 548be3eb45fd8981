/*
 * Drives one interactive scene object, either clicked or dragged. A click with a non-drag TypeHelp
 * hides the hint and sends a message named after curentState to this GameObject, so a component
 * method with that name runs. The drag modes Keo, Keo2 and Keo3 make the object follow the mouse
 * while statusDrap is set. When it touches a collider tagged checkTag, the name in messTrigger is
 * sent as a message, picking a handler such as Kimtiem, Thuoc, Eat or Drink. Most handlers disable
 * the collider, stop the drag and call NextHelp, which sends "IsHelp" to obNext, so objects hand
 * the hint along a chain.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// Control gameobject script
/// </summary>
public class ActionControl : MonoBehaviour 
{
    
	/// <summary>
	/// Only the ToString() name of the chosen value matters: it is sent as a message on click and
	/// has effect only where some component on this GameObject has a method of that name. Dacbiet
	/// and Plus also change press and release handling during a drag.
	/// </summary>
	public enum State
	{
		RunAnimation,		// run animation
		RunAction,			// running for object inside
		NextHelp,			// running gameobject help - set action is null
		RunActionChangeImage,
		ChangeImage,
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
        Dacbiet,
        Plus
	}
    /// <summary>
    /// Keo, Keo2 and Keo3 make a press start dragging and make OnMouseUpAsButton ignore clicks,
    /// while Scale and Chi let a click dispatch curentState. Keo loops the hint tween from Start,
    /// Keo2 moves obHelp to end while pressed, and Keo3 hides obHelp while dragging.
    /// </summary>
    public enum TypeHelp
    { 
        Scale=0, // click vao to 1 thich thuoc
        Chi = 1, // chi den 1 cho
        Keo=2,
        Keo2=3,
        Keo3=4,
    }
	public State curentState;			// action to setting

	public bool drap;					// drap
	/// <summary>
	/// Its meaning depends on the handler: the animator "state" integer for RunAnimation, the image
	/// index for ChangeImage, the remaining target count for Thuoc, Kem, Khan and HiddenObTrigger,
	/// and the total that indexCheck must reach in Eat and Drink.
	/// </summary>
	public int value;					// value for animation
	public bool playSoundAwake;

    private Vector3 saveScale;
    public AudioSource source;
    public TypeHelp currenHelp = TypeHelp.Chi;
    /// <summary>
    /// While true, Update moves the object to the mouse every frame.
    /// </summary>
    public bool statusDrap;
    /// <summary>
    /// Trigger handlers set this once a drop is accepted; it ends the HelpDrap loop and keeps a
    /// Keo2 release from snapping the object back.
    /// </summary>
    private bool statusHelp; // finish
    
    /// <summary>
    /// HelpDrap tweens obHelp toward end. Keo2 places obHelp at begin when help starts and on a
    /// failed release. In Plus state a Keo3 release restores localPosition to begin.
    /// </summary>
    public Vector3 begin;
    public Vector3 end;
    /// <summary>
    /// The world position a drop handler places the object at once it accepts the drop.
    /// </summary>
    public Vector3 posAction;
    public bool startHelp;

    public string checkTag;
    /// <summary>
    /// The world position captured in Start; drag releases and the tweens in the Move To Save Pos
    /// region return here.
    /// </summary>
    private Vector3 savePos;
    public bool playSound;
	
    /// <summary>
    /// Static, so every ActionControl shares one counter. Eat and Drink increment it, and the call
    /// that makes it equal value ends the round and resets it. Example with value=3: the first two
    /// drops go to EndTmp or EndDrinkTmp, the third to EndEat or EndDrink.
    /// </summary>
    public static int indexCheck=0; // check nhiều ng đc choi
    
	public string messTrigger;			// message send to object next - mean object
	
	public GameObject obNext;			// ob next of current object
	public GameObject obHelp;			// ob Help of current object
	public GameObject[] obAction;		// object what is set action
    public GameObject effect;
    public bool playEffect;
    private Animator ani;
    /// <summary>
    /// Set only by OnTriggerEnter2D, so Kim, ThuocTmp, Thuoc, Kem, Khan, HiddenObTrigger, Eat and
    /// Drink must not run before a matching trigger.
    /// </summary>
    private GameObject obTrigger;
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

        // Every sound in this class plays only when the stored "Sound" value is 0.
        if(PlayerPrefs.GetInt("Sound")==0)
        {
            if (playSoundAwake)// sound
            {
                source.Play();
            }
        }
        // ani is cached here, after IsHelp and HelpDrap have run; the handlers that read it are
        // reached later through messages.
        ani = GetComponent<Animator>();
	}

    private void Update()
    {
        if(statusDrap) // keo tha
        {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // ScreenToWorldPoint would not keep the object's depth, so z is copied back to keep
            // its place in the draw order.
            pos.z = transform.position.z;
            transform.position = pos;
        }
    }

    private void OnMouseDown()
    {
        if(currenHelp==TypeHelp.Keo|| currenHelp == TypeHelp.Keo2 || currenHelp == TypeHelp.Keo3)
        {
            statusDrap = true;
        }

        if(currenHelp==TypeHelp.Keo3)
        {
            obHelp.SetActive(false);
        }
        if(currenHelp==TypeHelp.Keo2)
        {
            HelpDrap2();
        }
        // Dacbiet hides the second child while held; a Keo3 release shows it again only when value
        // is above 0.
        if(curentState==State.Dacbiet)
        {
            transform.GetChild(1).gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// A successful drop happens earlier, in OnTriggerEnter2D during the drag, so release only
	/// decides whether to snap back.
	/// </summary>
	private void OnMouseUp() 
	{
        // check status 
        if (currenHelp == TypeHelp.Keo)
        {
            statusDrap = false;
            transform.position = savePos;
        }

        if (currenHelp == TypeHelp.Keo3)
        {
            // A trigger handler that already cleared statusDrap skips this reset, so the object
            // stays where the handler placed it.
            if(statusDrap)
            {
                statusDrap = false;
                if (curentState == State.Plus)
                {
                    transform.localPosition = begin;
                }
                else
                    transform.position = savePos;
                if(value>0)
                {
                    obHelp.SetActive(true);
                    if(curentState==State.Dacbiet)
                    {
                        transform.GetChild(1).gameObject.SetActive(true);
                    }
                } 
            }
           
            
        }

	    if (currenHelp == TypeHelp.Keo2)
	    {
	        // After an accepted drop (statusHelp true), a Keo2 release leaves the object and its
	        // hint where they are.
	        if (statusHelp == false)
	        {
	            statusDrap = false;
	            transform.position = savePos;
                obHelp.transform.position = begin;
	        }
	            
	    }
    }

	/// <summary>
	/// Unity fires this only when the press and release happen on the same collider.
	/// </summary>
	private void OnMouseUpAsButton () 
	{
        // check status 
        if (currenHelp == TypeHelp.Keo || currenHelp == TypeHelp.Keo2 || currenHelp == TypeHelp.Keo3)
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

    private void ChangeImage()
    {
        // Disabling the collider makes the image change happen once; five seconds later
        // NextHelpTmp shows obNext, returns obAction[0] to its saved position and stops the sound.
        GetComponent<Collider2D>().enabled = false;
        GetComponent<UseImageControl>().Show(value);
        Debug.Log("OK");
        if (PlayerPrefs.GetInt("Sound") ==0)
        {
            source.Play();
        }
        Invoke("NextHelpTmp", 5f);
    }

    /// <summary>
    /// help drap item
    /// </summary>
    private void HelpDrap ()
    {
        // Each pass restarts obHelp at this object's current position and tweens it to end over
        // 1.5 s, and the OnComplete callback calls HelpDrap again, so the hint loops until
        // statusHelp becomes true.
        if(statusHelp == false)
        {
            // set Origin position
            obHelp.transform.position = transform.position;
            // create parmer
            TweenParms parms = new TweenParms().Prop("position", end).Ease(EaseType.EaseInSine);

            HOTween.To(obHelp.transform, 1.5f, parms).ApplyCallback(CallbackType.OnComplete, HelpDrap);
        }
    }

    private void HelpDrap2()
    {
        obHelp.transform.position = end;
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
        // Many handlers disable the collider; re-enabling it here makes the object interactive
        // again when the chain's "IsHelp" message reaches it.
        if (GetComponent<Collider2D>() != null)
        {
            GetComponent<Collider2D>().enabled = true;
        }
        if (obHelp != null)
        {
            obHelp.SetActive(true);
        }
        if(currenHelp==TypeHelp.Keo2)
        {
            obHelp.transform.position = begin;
        }
	    if (currenHelp == TypeHelp.Keo3)
	    {
	        // For Keo3, every obAction entry is activated when help starts.
	        for (int i = 0; i < obAction.Length; i++)
	        {
	            obAction[i].SetActive(true);
	        }
	    }
		
		if(drap) // keo detect
		{
			HelpDrap();
		}
	}

	private void OnTriggerEnter2D (Collider2D other) 
	{
		// Only colliders whose tag equals checkTag count; the handler is picked by the messTrigger
		// name, and a missing receiver is ignored.
		if(other.gameObject.tag == checkTag)
		{
            obTrigger = other.gameObject;
			gameObject.SendMessage(messTrigger,SendMessageOptions.DontRequireReceiver);
		}
	}

    /// <summary>
    /// Huyetap, Kimtiem, Nhomat, Kimtiem2, Tho1 and Kham all accept the drop the same way: disable
    /// the collider, mark statusHelp, stop dragging, move to posAction and hide the hint. They
    /// differ only in what follows; here the animator plays value.
    /// </summary>
    private void Huyetap()
    {
        GetComponent<Collider2D>().enabled = false;
        statusHelp = true;
        statusDrap = false;
        transform.position = posAction;
        obHelp.SetActive(false);
        RunAnimation();
    }
    private void Kimtiem()
    {
        GetComponent<Collider2D>().enabled = false;
        statusHelp = true;
        statusDrap = false;
        transform.position = posAction;
        obHelp.SetActive(false);
        RunAnimation();
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            // GameObject.Find only finds active objects, so an active object named "Ouch" must
            // exist in the scene.
            GameObject.Find("Ouch").GetComponent<AudioSource>().Play(); 
        }
    }
    private void Nhomat () 
	{
        GetComponent<Collider2D>().enabled = false;
        statusHelp = true;
        statusDrap = false;
        transform.position = posAction;
        obHelp.SetActive(false);

	    RunAnimation();
	}
    private void Kimtiem2()
    {
        GetComponent<Collider2D>().enabled = false;
        statusHelp = true;
        statusDrap = false;
        transform.position = posAction;
        obHelp.SetActive(false);

        // Parenting to obAction[0] makes this object ride along while obAction[0] tweens to the
        // fixed point; NextHelp runs when the tween completes.
        transform.parent = obAction[0].transform;
        TweenParms parms = new TweenParms().Prop("position", new Vector3(3.6f, -1.34f, 0f)).Ease(EaseType.EaseInSine);

        HOTween.To(obAction[0].transform, 1.5f, parms).ApplyCallback(CallbackType.OnComplete, NextHelp);
    }
    private void Tho1()
    {
        GetComponent<Collider2D>().enabled = false;
        statusHelp = true;
        statusDrap = false;
        transform.position = posAction;
        obHelp.SetActive(false);
        NextHelp();
    }
    private void Kham()
    {
        GetComponent<Collider2D>().enabled = false;
        statusHelp = true;
        statusDrap = false;
        transform.position = posAction;
        obHelp.SetActive(false);
        // Instead of advancing the chain, this shows obAction[0], which carries the flow on.
        obAction[0].SetActive(true);
    }
	/// <summary>
	/// The collider stays enabled and the animator is set to 1 while the object snaps onto the
	/// trigger target, so further triggers can still arrive.
	/// </summary>
	private void Kim () 
	{
        statusHelp = true;
        statusDrap = false;
       
        ani.SetInteger("state", 1);
        transform.position = obTrigger.transform.position;
	}

    private void ThuocTmp()
    {
        statusHelp = true;
        statusDrap = false;

        ani.SetInteger("state", 1);
        transform.position = obTrigger.transform.position;
        transform.GetChild(1).gameObject.SetActive(false);
    }
    private void Thuoc()
    {
        // Each target counts once: it gets its new image, its first child is hidden and its
        // collider is disabled, so a second touch cannot decrement value again. Example with
        // value=2: the second target finishes the step.
        obTrigger.GetComponent<UseImageControl>().Show1();
        obTrigger.transform.GetChild(0).gameObject.SetActive(false);
        obTrigger.GetComponent<Collider2D>().enabled = false;
        value--;
      
        if(value==0)
        {
            // disable
            GetComponent<Collider2D>().enabled = false;
            ani.SetInteger("state",0);
            transform.position = savePos;
            statusDrap = false;
            NextHelp();
            // run all
            for (int i = 0; i < obAction.Length; i++)
            {
                // Finishing re-enables the collider on the parent of each obAction entry.
                obAction[i].transform.parent.gameObject.GetComponent<Collider2D>().enabled = true;
            }
        }
      
    }
    private void Kem()
    {
        obTrigger.GetComponent<UseImageControl>().Show2();
        obTrigger.transform.GetChild(0).gameObject.SetActive(false);
        obTrigger.GetComponent<Collider2D>().enabled = false;
        value--;
      
        if (value <= 0)
        {
            // disable
            GetComponent<Collider2D>().enabled = false;
            ani.SetInteger("state", 0);
            transform.position = savePos;
            statusDrap = false;
            NextHelp();
            // run all
            for (int i = 0; i < obAction.Length; i++)
            {
                obAction[i].transform.parent.gameObject.GetComponent<Collider2D>().enabled = true;
            }
        }
    }
    private void Khan()
    {
        // Same countdown as Kem, using Show3 and without re-enabling obAction parents.
        obTrigger.GetComponent<UseImageControl>().Show3();
        obTrigger.transform.GetChild(0).gameObject.SetActive(false);
        obTrigger.GetComponent<Collider2D>().enabled = false;
        value--;
      
        if (value <= 0)
        {
            // disable
            GetComponent<Collider2D>().enabled = false;
            ani.SetInteger("state", 0);
            transform.position = savePos;
            statusDrap = false;
            NextHelp();
        }
    }
    private void KhanLau()
    {
        statusHelp = true;
        statusDrap = false;
      
        // Animator state 2, and the object is held at posAction.
        ani.SetInteger("state", 2);
        transform.position = posAction;
    }
    private void HiddenObTrigger()
    {
        // The target itself is deactivated, so each target counts once toward value.
        obTrigger.SetActive(false);
        value--;
        if (value == 0)
        {
            // disable
            ani.SetInteger("state", 0);
            transform.position = savePos;
            GetComponent<Collider2D>().enabled = false;
            statusDrap = false;
            NextHelp();
 
        }
    }
    private void RunAnimation () 
	{
		// This reads the Animator directly rather than the cached ani.
		GetComponent<Animator>().SetInteger("state",value);
	}

	private void DeactiveBox () 
	{
		gameObject.GetComponent<Collider2D>().enabled = false;
 
	}

    private void ActiveDrap()
    {
        // Lets a message start dragging without a mouse press.
        statusDrap = true;
        Debug.Log("ABC");
        ani.SetInteger("state",0);
    }
    #region Move To Save Pos
    public void EndDrap2()
    {
        // Tweens back to savePos over 1.5 s and then continues the chain; EndDrap and MoveSave
        // make the same move with no callback.
        TweenParms parms = new TweenParms().Prop("position",savePos).Ease(EaseType.EaseInSine);

        HOTween.To(this.transform,1.5f, parms).ApplyCallback(CallbackType.OnComplete, NextHelp);

    }

    public void EndDrap()
    {
        TweenParms parms = new TweenParms().Prop("position",savePos).Ease(EaseType.EaseInSine);

        HOTween.To(this.transform,1.5f,parms);
    }

    public void MoveSave()
    {
        TweenParms parms = new TweenParms().Prop("position",savePos).Ease(EaseType.EaseInSine);

        HOTween.To(this.transform,1.5f,parms);
    }
    #endregion
    private void ShowObAction()
    {
        for (int i = 0; i < obAction.Length; i++)
        {
            obAction[i].SetActive(true);
        }
    }
    private void DeactiveOb()
    {
        gameObject.SetActive(false);
    }
    private void NextHelpTmp()
    {
        obNext.SetActive(true);
        // obAction[0] must carry an ActionControl, since its MoveSave is called directly.
        obAction[0].GetComponent<ActionControl>().MoveSave();
        if(PlayerPrefs.GetInt("Sound")==0)
        {
            source.Stop();
        }
    }
    private void Eat () 
	{
		for (int i = 1; i < obAction.Length; i++) 
		{
			// Index 0 is skipped because obAction[0] is the object that receives "An"; the other
			// items stay locked during the 3 s shrink.
			obAction[i].GetComponent<Collider2D>().enabled = false;
		}
		
		// disable current object
		gameObject.GetComponent<Collider2D>().enabled = false;
		
		statusDrap = false;
		transform.position = obTrigger.transform.position;
		
		obAction[0].SendMessage("An",SendMessageOptions.DontRequireReceiver);
        
        indexCheck++;
		TweenParms parms = new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseInSine);
        // Both branches shrink the object to zero scale; only the final drop of the round ends it
        // with EndEat.
        if (indexCheck == value)
        {
            HOTween.To(transform, 3f, parms).ApplyCallback(CallbackType.OnComplete, EndEat);
        }
        else
        {
            HOTween.To(transform, 3f, parms).ApplyCallback(CallbackType.OnComplete, EndTmp);
        }
		
	}

    private void EndTmp()
    {
        if(playEffect)
        {
            Instantiate(effect);
        }
        obAction[0].SendMessage("Binhthuong", SendMessageOptions.DontRequireReceiver);
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            if(source!=null)
            {
                source.Play();
            }
            
        }
        // Unlocks the other items so the next one can be dropped; the eaten object stays at zero
        // scale.
        for (int i = 1; i < obAction.Length; i++)
        {
            obAction[i].GetComponent<Collider2D>().enabled = true;
        }
    }
    private void NextHelp()
    {
        // obNext must be set; its IsHelp re-enables its collider and shows its hint.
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

	private void EndEat () 
	{
		// reset index
		indexCheck = 0;
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            if(source!=null)
            {
                source.Play();
            }
            
        }
		obAction[0].SendMessage("Binhthuong",SendMessageOptions.DontRequireReceiver);
		// check active
		if(obNext.activeSelf)
			NextHelp(); // active help
		
		// set status for main object - 
		obNext.SetActive(true);
		
		// MoveToBegin goes to this object's grandparent, which needs a parent chain two levels
		// deep.
		transform.parent.parent.gameObject.SendMessage("MoveToBegin",SendMessageOptions.DontRequireReceiver);
	}
    
	private void Drink () 
	{
		for (int i = 1; i < obAction.Length; i++) 
		{
			obAction[i].GetComponent<Collider2D>().enabled = false;
		}
		
		// disable current object
		gameObject.GetComponent<Collider2D>().enabled = false;
		
		statusDrap = false;
		transform.position = obTrigger.transform.position;
		
		obAction[0].SendMessage("Uong",SendMessageOptions.DontRequireReceiver);
		indexCheck++;
        // Unlike Eat there is no tween; the end is timed with Invoke after 3 s.
        if(indexCheck==value)
        {

            Invoke("EndDrink", 3f);
        }
        else
        {
            Invoke("EndDrinkTmp", 3f);
        }
		
 	}

    private void EndDrinkTmp()
    {
        obAction[0].SendMessage("Binhthuong", SendMessageOptions.DontRequireReceiver);
        if (playEffect)
        {
            Instantiate(effect);
        }
        for (int i = 1; i < obAction.Length; i++)
        {
            obAction[i].GetComponent<Collider2D>().enabled = true;
        }
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            if(source!=null)
            {
                source.Play();
            }
        }
        // Each drink that does not end the round removes the item.
        gameObject.SetActive(false);
    }
	private void EndDrink () 
	{
		obAction[0].SendMessage("Binhthuong",SendMessageOptions.DontRequireReceiver);
		// reset index
		indexCheck = 0;
	    if (PlayerPrefs.GetInt("Sound") == 0)
	    {
	        if(source!=null)
	        {
	            source.Play();
	        }
	    }
 		obNext.SetActive(true);
		gameObject.SetActive(false);
		transform.parent.parent.gameObject.SendMessage("MoveToBegin",SendMessageOptions.DontRequireReceiver);
	}
}
