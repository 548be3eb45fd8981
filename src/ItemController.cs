/*
 * Makes a scene item into a step in a tap sequence: a tap sends a message named after curentState
 * to this object, and with multiHelp set the state then switches to nextState while counters such
 * as stateAnimation and valueAction step forward. Items hand the turn on through NextHelp, which
 * activates nextHelp and sends it IsHelp. IsHelp shows a pulsing or pointer hint and re-enables
 * the collider the tap turned off. Other actions toggle, fade or re-texture obAction objects, load
 * scenes, or tween the item to actionPos to feed a character, counting feeds in the static
 * countCheck.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class ItemController : MonoBehaviour
{
    /// <summary>
    /// Names must match method names exactly, because dispatch uses ToString(). Methods with no
    /// member here, such as Hidden, Catbot and Khoiphuc, are reached when another object sends
    /// their name, as the ActionObject methods do.
    /// </summary>
    public enum State
    {
        RunAnimation = 0,
        RunAction = 1,
        NextHelp = 2,
        RunActionChangeImage = 3,
        ChangePosAndImage = 4,
        ChangeZ = 5,
        Visiable = 6,
        ShowObject = 7,
        HiddenObject = 8,
        Next = 9,
        Home = 10,
        HiddenAndShow = 11,
        Yes = 12,
        No = 13,
        ChoseLevel = 14,
        CreateObject = 15,
        MoveEat = 16,
        MoveDrink = 17,
        Eat = 18,
        Drink = 19
    }

    public GameObject effect;
    public State curentState;
    public State nextState;
    public GameObject nextHelp;
    public GameObject obHelp;
    public Vector3 actionPos;
    /// <summary>
    /// Targets picked by valueAction. The collider loops in MoveEat, MoveDrink, EndTmp and
    /// EndDrinkTmp start at 1, so element 0 keeps its collider.
    /// </summary>
    public GameObject[] obAction;
    public bool typeHelp;
    public bool isStart;
    public bool isEnd;
    public bool isActiveOrDeActiveTurnHelp;
    public int stateAnimation;
    /// <summary>
    /// Depending on the action, this serves as an array index, a scene number, a z coordinate or a
    /// sorting order.
    /// </summary>
    public int valueAction;
    public bool checkHelp;
    private bool isHidden;
    private float scaleDirection;
    private Vector3 saveScale;
    public Vector3 helpPos;
    public bool playEffect;
    public bool multiHelp;
    public AudioSource source;
    public bool checkWaiting;
    private float timeWaited;
    public bool playSoundAwake;
    /// <summary>
    /// Number of feeds or drinks after which the final end step runs; it is compared with
    /// countCheck.
    /// </summary>
    public int valueHelp;
    public bool drapItem;
    public bool dontScale;
    /// <summary>
    /// Position recorded in Start, which MoveToBegin tweens back to.
    /// </summary>
    private Vector3 savePos;

    private void Start()
    {
        // Saved so a tap can restore the scale that the pulse or hover changed.
        saveScale = transform.localScale;
        savePos = transform.position;
        scaleDirection = 1f;
        // Items with isStart begin with their hint already active.
        if (isStart)
        {
            IsHelp();
        }
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            if (playSoundAwake)
            {
                source.Play();
            }
        }
    }

    private void Update()
    {
        if (checkHelp)
        {
            Vector3 scale = transform.localScale;
            if (scale.y >= 1.15f)
            {
                scaleDirection = -1f;
            }
            if (scale.y <= 1.0f)
            {
                scaleDirection = 1f;
            }
            scale.y += scaleDirection * Time.deltaTime / 3.0f;
            scale.x += scaleDirection * Time.deltaTime / 3.0f;
            transform.localScale = scale;
        }
        // Fades alpha by 0.005 per frame rather than per second, so a fade from full alpha takes
        // 200 frames, whatever their length.
        if (isHidden)
        {
            Color color = gameObject.GetComponent<SpriteRenderer>().color;
            color.a -= 0.005f;
            if (color.a <= 0f)
            {
                color.a = 0f;
                // EndHidden clears isHidden, so the fade stops and NextHelp runs once.
                EndHidden();
            }
            gameObject.GetComponent<SpriteRenderer>().color = color;
        }
        // After stateAnimation seconds, ShowObject runs once and the wait ends.
        if (checkWaiting == true && isEnd == true)
        {
            // Here stateAnimation doubles as the delay in seconds.
            timeWaited += Time.deltaTime;
            if (timeWaited >= stateAnimation)
            {
                ShowObject();
                checkWaiting = false;
            }
        }
    }

    private void OnMouseEnter()
    {
        if (!dontScale)
        {
            transform.localScale = new Vector3(1.2f, 1.2f, 1f);
        }
    }

    private void OnMouseExit()
    {
        transform.localScale = new Vector3(1f, 1f, 1f);
    }

    private void OnMouseUpAsButton()
    {
        // Disabling the collider stops a second tap from repeating the action; IsHelp turns it
        // back on when this item gets the turn again.
        checkHelp = false;
        gameObject.collider2D.enabled = false;
        if (typeHelp)
        {
            obHelp.SetActive(false);
        }
        transform.localScale = saveScale;
        // Dispatch happens before the state changes, so this tap runs the current step and the
        // next tap runs nextState.
        gameObject.SendMessage(curentState.ToString(), SendMessageOptions.DontRequireReceiver);
        if (multiHelp)
        {
            // nextState itself never changes, so after the first switch every later tap keeps
            // running nextState.
            curentState = nextState;
        }
    }

    private void Next()
    {
        // valueAction is the scene number that the Loading scene opens.
        PlayerPrefs.SetInt("Scene", valueAction);
        Application.LoadLevel("Loading");
    }

    private void ChoseLevel()
    {
        Application.LoadLevel("ChoseLevel");
    }

    private void Home()
    {
        Application.LoadLevel("Home");
    }
    private void RunAnimation()
    {
        // With multiHelp, each tap plays the next Animator state; starting from 2, taps play 2,
        // then 3, then 4.
        GetComponent<Animator>().SetInteger("state", stateAnimation);
        if (multiHelp)
        {
            stateAnimation++;
        }
    }

    private void RunAction()
    {
        NextHelp();
        // Hides this item's parent, and this item with it, after handing the turn on.
        transform.parent.gameObject.SetActive(false);
    }

    private void NextHelp()
    {
        nextHelp.SetActive(true);
        if (playEffect)
        {
            PlayEffect();
        }
        nextHelp.SendMessage("IsHelp", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Same as NextHelp but without sending IsHelp, so the next item appears without a hint.
    /// </summary>
    private void ActiveNext()
    {
        nextHelp.SetActive(true);
        if (playEffect)
        {
            PlayEffect();
        }
    }

    private void EndAnimation()
    {
    }

    private void EndAction()
    {
    }

    private void EndHelp()
    {
    }

    private void IsHelp()
    {
        // With multiHelp, the sound plays only for the first hint, because source is cleared
        // afterwards.
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            if (source != null)
            {
                source.Play();
                if (multiHelp)
                {
                    source = null;
                }
            }
        }

        // Items without typeHelp pulse themselves. Items with typeHelp move obHelp to this item's
        // position plus helpPos, keeping obHelp's own z.
        if (!typeHelp)
        {
            checkHelp = true;
        }
        else
        {
            obHelp.SetActive(true);
            Vector3 posTmp = transform.position;
            posTmp.x += helpPos.x;
            posTmp.y += helpPos.y;
            posTmp.z = obHelp.transform.position.z;
            obHelp.transform.position = posTmp;
        }

        // Re-enables the tapping that OnMouseUpAsButton turned off.
        gameObject.collider2D.enabled = true;
    }

    private void PlayEffect()
    {
        Instantiate(effect);
    }

    private void RunActionChangeImage()
    {
        // Always shows image 1, whatever the state.
        gameObject.GetComponent<UseImageControl>().Show(1);
    }

    private void ChangeZ()
    {
        Vector3 pos = transform.position;
        // valueAction becomes the z coordinate.
        pos.z = valueAction;
        transform.position = pos;
    }

    private void ChangePosAndImage()
    {
        RunActionChangeImage();
        ChangeZ();
        if (nextState == State.NextHelp)
        {
            NextHelp();
        }
    }

    private void Visiable()
    {
        NextHelp();
        // The item is destroyed only after the turn has been handed on.
        Destroy(gameObject);
    }

    private void ShowObject()
    {
        obAction[valueAction].SetActive(true);
        if (multiHelp)
        {
            valueAction++;
        }
    }

    private void HiddenObject()
    {
        obAction[valueAction].SetActive(false);
        if (multiHelp)
        {
            valueAction++;
        }
    }

    private void HiddenAndShow()
    {
        // Both calls use valueAction, which multiHelp advances after each one. Starting from 0,
        // this hides element 0, shows element 1 and leaves valueAction at 2. Without multiHelp,
        // the same object is hidden and then shown again.
        HiddenObject();
        ShowObject();
        // When isEnd is set, the hint goes to obAction at the already advanced index (2 in the
        // example above). Otherwise multiHelp makes the next call take that branch, and
        // isActiveOrDeActiveTurnHelp decides whether nextHelp gets a hint now.
        if (isEnd)
        {
            obAction[valueAction].GetComponent<ItemController>().IsHelp();
        }
        else
        {
            if (multiHelp)
            {
                isEnd = true;
            }
            if (isActiveOrDeActiveTurnHelp)
            {
                nextHelp.GetComponent<ItemController>().IsHelp();
            }
        }
    }

    private void HiddenActionObject()
    {
        // The target receives Hidden and fades out; when its fade ends, its own EndHidden hands
        // the turn to its own nextHelp.
        obAction[valueAction].SendMessage("Hidden", SendMessageOptions.DontRequireReceiver);
        if (multiHelp)
        {
            valueAction++;
        }
    }

    private void HiddenAllActionObject()
    {
        for (int i = 0; i < obAction.Length; i++)
        {
            obAction[i].SendMessage("Hidden", SendMessageOptions.DontRequireReceiver);
        }
    }

    private void Hidden()
    {
        isHidden = true;
    }

    private void EndHidden()
    {
        isHidden = false;
        NextHelp();
    }
    private void CatbotActionObject()
    {
        obAction[valueAction].SendMessage("Catbot", SendMessageOptions.DontRequireReceiver);
    }

    private void KhoiphucActionObject()
    {
        obAction[valueAction].SendMessage("Khoiphuc", SendMessageOptions.DontRequireReceiver);
    }

    private void Khoiphuc()
    {
        Vector2 offset = gameObject.renderer.material.mainTextureOffset;
        offset.y = 0;
        gameObject.renderer.material.mainTextureOffset = offset;
    }

    private void Catbot()
    {
        Vector2 offset = gameObject.renderer.material.mainTextureOffset;
        // Moves the texture offset up by 0.1 per call; Khoiphuc sets the y offset back to 0.
        offset.y += 0.1f;
        gameObject.renderer.material.mainTextureOffset = offset;
    }

    private void NextHelpTemp()
    {
        obHelp.SetActive(true);
        if (playEffect)
        {
            PlayEffect();
        }
        // obHelp is activated first and then called directly rather than by message.
        obHelp.GetComponent<ItemController>().IsHelp();
    }

    private void NextHelpActionTemp()
    {
        obAction[0].SetActive(true);
        if (playEffect)
        {
            PlayEffect();
        }
        obAction[0].GetComponent<ItemController>().IsHelp();
    }

    private void SetOrderLayer()
    {
        // valueAction becomes the renderer's sorting order.
        gameObject.renderer.sortingOrder = valueAction;
    }

    private void SetActionObjectOrderLayer()
    {
        if (playEffect)
        {
            PlayEffect();
        }
        for (int i = 0; i < obAction.Length; i++)
        {
            obAction[i].renderer.sortingOrder = valueAction;
        }
    }

    private void Yes()
    {
        Application.Quit();
    }

    private void No()
    {
        // Closes the dialog that contains this button.
        transform.parent.gameObject.SetActive(false);
    }

    int ninIndex = 1;
    /// <summary>
    /// Starts at index 1 and steps by two per call, so obAction must hold at least ninIndex+1
    /// elements.
    /// </summary>
    private void Nin()
    {
        // The first call hides element 1, then shows image 0 on element 2 and sets its Animator
        // state to 0. The second call does the same for elements 3 and 4, which leaves ninIndex at
        // 5, so with sound on this object's AudioSource stops.
        obAction[ninIndex].SetActive(false);
        ninIndex++;
        obAction[ninIndex].GetComponent<UseImageControl>().Show(0);
        obAction[ninIndex].GetComponent<Animator>().SetInteger("state", 0);
        ninIndex++;
        if (ninIndex > 4 && PlayerPrefs.GetInt("Sound") == 0)
        {
            GetComponent<AudioSource>().Stop();
        }
    }
    /// <summary>
    /// Static, so it is shared by every ItemController; it counts feeds and drinks across all items
    /// until EndEat or EndDrink resets it to 0.
    /// </summary>
    public static int countCheck = 0;
    private void Cuoi()
    {
       
        obAction[valueAction].SendMessage("Cuoi", SendMessageOptions.DontRequireReceiver);
    }

    
    private void CreateObject()
    {
        // Spawns a copy of the selected obAction entry.
        Instantiate(obAction[valueAction]);
    }

    private void MoveEat()
    {
        obHelp.SetActive(false);
        // Blocks taps on the other items while this one moves.
        for (int i = 1; i < obAction.Length; i++ )
        {
            obAction[i].collider2D.enabled = false;
        }
        TweenParms tweenParms = new TweenParms().Prop("position", actionPos).Ease(EaseType.EaseOutSine);
        // Eat runs once the 2-second move completes.
        HOTween.To(transform, 2.0f, tweenParms).ApplyCallback(CallbackType.OnComplete, Eat);
    }

    private void MoveDrink()
    {
        obHelp.SetActive(false);
        for (int i = 1; i < obAction.Length; i++)
        {
            obAction[i].collider2D.enabled = false;
        }
        TweenParms tweenParms = new TweenParms().Prop("position", actionPos).Ease(EaseType.EaseOutSine);
        HOTween.To(transform, 2.0f, tweenParms).ApplyCallback(CallbackType.OnComplete, Drink);
    }

    private void Eat()
    {
        // Tells the target character to play its eating state, then shrinks this item to nothing
        // over 3 seconds.
        obAction[valueAction].SendMessage("An", SendMessageOptions.DontRequireReceiver);
        TweenParms tweenParms = new TweenParms().Prop("localScale", Vector3.zero).Ease(EaseType.EaseOutSine);
        countCheck++;
        // With valueHelp 3, the first two feeds end in EndTmp and the third ends in EndEat, which
        // resets the count.
        if (countCheck == valueHelp)
        {
            HOTween.To(transform, 3.0f, tweenParms).ApplyCallback(CallbackType.OnComplete, EndEat);
        }
        else
        {
            HOTween.To(transform, 3.0f, tweenParms).ApplyCallback(CallbackType.OnComplete, EndTmp);
        }
	}

    private void EndTmp()
    {
        // Returns the character to its normal state and re-enables the other items so another one
        // can be fed.
        obAction[valueAction].SendMessage("Binhthuong", SendMessageOptions.DontRequireReceiver);
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            if (source != null)
            {
                source.Play();
            }
        }
        for (int i = 1; i < obAction.Length; i++)
        {
            obAction[i].collider2D.enabled = true;
        }
    }

    private void EndEat()
    {
        countCheck = 0;
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            if (source != null)
            {
                source.Play();
            }
        }
        obAction[valueAction].SendMessage("Binhthuong", SendMessageOptions.DontRequireReceiver);
        // isEnd decides whether the next item also gets a hint or is only activated.
        if (isEnd)
        {
            NextHelp();
        }
        else
        {
            ActiveNext();
        }   
        // Sends MoveToBegin to this item's grandparent object.
        transform.parent.parent.gameObject.SendMessage("MoveToBegin", SendMessageOptions.DontRequireReceiver);
    }

    private void Drink()
    {
        obAction[valueAction].SendMessage("Uong", SendMessageOptions.DontRequireReceiver);
        countCheck++;
        if (countCheck == valueHelp)
        {
            // Drink has no tween. Invoke waits a fixed 3 seconds and calls the method by name, so
            // these strings must match the method names below.
            Invoke("EndDrink", 3.0f);
        }
        else
        {
            Invoke("EndDrinkTmp", 3.0f);
        }
    }

    private void EndDrinkTmp()
    {
        obAction[valueAction].SendMessage("Binhthuong", SendMessageOptions.DontRequireReceiver);
        // The drink item is hidden instead of shrunk.
        gameObject.SetActive(false);
        for (int i = 1; i < obAction.Length; i++)
        {
            obAction[i].collider2D.enabled = true;
        }
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            if (source != null)
            {
                source.Play();
            }
        }
    }

    private void EndDrink()
    {
        obAction[valueAction].SendMessage("Binhthuong", SendMessageOptions.DontRequireReceiver);
        gameObject.SetActive(false);
        countCheck = 0;
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            if (source != null)
            {
                source.Play();
            }
        }
		if (isEnd)
		{
			NextHelp();
		}
		else
		{
			ActiveNext();
		}   
        transform.parent.parent.gameObject.SendMessage("MoveToBegin", SendMessageOptions.DontRequireReceiver);
    }

    private void MoveToBegin()
    {
       // Returns to the position recorded in Start over one second.
       TweenParms tweenParms = new TweenParms().Prop("position", savePos).Ease(EaseType.EaseOutSine);
       HOTween.To(transform, 1.0f, tweenParms);
    }
}
