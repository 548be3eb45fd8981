/*
 * Turns a click on this object into one of several actions. OnMouseUpAsButton sends a message
 * named after curentState to this same object, so the private method with that exact name runs.
 * The actions swap a closed panel (obClose) for an open one (obOpen), load scenes, tween an
 * object, cycle through images, or capture the main camera into a PNG kept in a static buffer that
 * Save later writes to disk. Sound plays only while the "Sound" preference is 0, which is also
 * what PlayerPrefs returns for a missing key. While help is set, Update pulses the button's scale.
 */
using System.IO;
using Holoville.HOTween;
using UnityEngine;

public class ButtonController : MonoBehaviour
{
    /// <summary>
    /// Each member name must match a private method below exactly, because the click dispatches by
    /// curentState.ToString().
    /// </summary>
    public enum State
    {
        Next = 0,
        Home = 1,
        NextState = 2,
        BackState = 3,
        MoreGame = 4,
        StartGame = 5,
        EndGame = 6,
        Capture = 7,
        UseNextImage = 8,
        Close = 9,
        Save = 10,
        ShowOb = 11
    }

    public State curentState;
    public int level;
    public GameObject obClose;
    public GameObject obOpen;
    private int checkTurn;
    public GameObject nextButton;
    public GameObject obCam;
    public AudioSource source;
    public bool help;
    public GameObject effect;
    private int scaleDirection;
    /// <summary>
    /// Index of the next image UseNextImage shows; it wraps to 0 once it reaches level.
    /// </summary>
    private int dem;
    /// <summary>
    /// Static, so a PNG captured by one ButtonController instance is still there when Save runs on
    /// another instance.
    /// </summary>
    private static byte[] bytes;
    public RenderTexture rt;
    public GameObject nextHelp;
    public bool isEnd;
    public GameObject menu1;
    public GameObject menu2;
    bool showEndOnce = true;
    TestConnect Connect;

    private void Start()
    {
        scaleDirection = 1;
        dem = 0;
    }

    private void Update()
    {
        // Pulses x and y together between about 1.0 and 1.15, reversing at each bound; at a third
        // of a unit per second, one sweep takes roughly 0.45 s.
        if (help)
        {
            Vector3 scale = transform.localScale;
            if (scale.y >= 1.15f)
            {
                scaleDirection = -1;
            }
            if (scale.y <= 1.0f)
            {
                scaleDirection = 1;
            }
            scale.y += scaleDirection*Time.deltaTime/3.0f;
            scale.x += scaleDirection*Time.deltaTime/3.0f;
            transform.localScale = scale;
        }
    }

    private void OnMouseEnter()
    {
        // OnMouseExit restores a fixed scale of 1 rather than whatever scale the pulse had
        // reached.
        transform.localScale = new Vector3(1.2f, 1.2f, 1f);
    }

    private void OnMouseExit()
    {
        transform.localScale = new Vector3(1f, 1f, 1f);
    }

    private void OnMouseUpAsButton()
    {
        // DontRequireReceiver makes a state with no matching method do nothing instead of raising
        // an error.
        gameObject.SendMessage(curentState.ToString(), SendMessageOptions.DontRequireReceiver);
    }

    private void Home()
    {
        Application.LoadLevel("Home");
    }

    private void Next()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            if (source != null)
            {
                source.Play();
            }
        }
        // Raises the unlocked "Level" record only upward: with 5 stored, finishing level 3 leaves
        // 5, and finishing level 5 stores 6.
        if (PlayerPrefs.GetInt("Level", 1) < (level + 1))
        {
            PlayerPrefs.SetInt("Level", level + 1);
        }
        // The Loading scene reads "Scene" and loads the scene named "Man" followed by this number.
        PlayerPrefs.SetInt("Scene", level + 1);
        Application.LoadLevel("Loading");
    }

    private void NextState()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            if (source != null)
            {
                source.Play();
            }
        }
        obClose.SetActive(false);
        obOpen.SetActive(true);
        nextButton.SetActive(true);
        gameObject.SetActive(false);
    }

    private void BackState()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            if (source != null)
            {
                source.Play();
            }
        }
        obClose.SetActive(false);
        obOpen.SetActive(true);
        nextButton.SetActive(true);
        gameObject.SetActive(false);
    }

    private void MoreGame()
    {
        MyAdsManager.ShowMoreGame();
    }

    private void StartGame()
    {
        Application.LoadLevel("ChoseLevel");
    }

    private void EndGame()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            source.Play();
        }
        obClose.SetActive(false);
        obOpen.SetActive(true);
        // Hides this button and disables its collider so it cannot be clicked again while the
        // tween runs.
        renderer.enabled = false;
        collider2D.enabled = false;
        // Moves the object tagged "Banh" to a fixed point over 2 seconds; PlayEffect runs only
        // when the tween completes, revealing nextButton and obCam.
        GameObject obBanh = GameObject.FindGameObjectWithTag("Banh");
        var position = obBanh.transform.position;
        position.x = -0.11f;
        position.y = -0.94f;
        TweenParms tweenParms = new TweenParms().Prop("position", position).Ease(EaseType.EaseInQuint);
        HOTween.To(obBanh.transform, 2.0f, tweenParms).
            ApplyCallback(CallbackType.OnComplete, PlayEffect);
    }

    private void PlayEffect()
    {
        nextButton.SetActive(true);
        obCam.SetActive(true);
    }

    private void ShowEffect()
    {
        if (effect != null)
        {
            Instantiate(effect);
        }
    }

    private void UseNextImage()
    {
        // On an end screen, and only on the first call, this checks the TestConnect on
        // "LoadAdsApp". If it reports a connection, it hides the banner, clears FullScreen's
        // banner flag and shows both menus.
        if (isEnd)
        {
            Debug.Log("aaa");
            if (showEndOnce)
            {
                showEndOnce = false;
                Connect = GameObject.Find("LoadAdsApp").GetComponent<TestConnect>();
                if (Connect.Connected)
                {
                    MyAdsManager.HideBanner();
                    GameObject cam = GameObject.Find("Main Camera");
                    cam.GetComponent<FullScreen>().EnableBanner = false;
                    menu1.SetActive(true);
                    menu2.SetActive(true);
                }      
            }
        }
        help = false;
        ShowEffect();
        // Shows image dem and then advances it; with level 3 the sequence is 0, 1, 2, 0, and so
        // on.
        obOpen.GetComponent<UseImageControl>().Show(dem);
        dem++;
        if (dem >= level)
        {
            dem = 0;
        }
    }

    private void Capture()
    {
        // obClose is hidden before rendering so it is not drawn into the capture. The main camera
        // then renders once into rt, and both targets are reset at the end so the camera draws to
        // the screen again.
        obClose.SetActive(false);
        Camera capCam = GameObject.Find("Main Camera").GetComponent<Camera>();
        capCam.targetTexture = rt;
        capCam.Render();
        RenderTexture.active = rt;
        Texture2D tempTexture = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
        // ReadPixels reads from the active render texture, so it must come after
        // RenderTexture.active is set to rt.
        tempTexture.ReadPixels(new Rect(0, 0, tempTexture.width, tempTexture.height), 0, 0);
        tempTexture.Apply();
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            source.Play();
        }
        Sprite sprite = Sprite.Create(tempTexture,
            new Rect(0, 0, tempTexture.width, tempTexture.height), new Vector2(0.5f, 0.5f));
        obOpen.SetActive(true);
        obOpen.GetComponent<ImageControl>().Show(sprite);
        // The bytes are only stored here; Save writes them to disk, so Capture has to run before
        // Save.
        bytes = tempTexture.EncodeToPNG();
        capCam.targetTexture = null;
        RenderTexture.active = null;
    }

    private void Save()
    {
        // The file name carries the current time and date, down to the second.
        string path = "/mnt/sdcard/Pregnant Mom Ambulance Doctor_" + System.DateTime.Now.ToString("HHmmssMMddyyyy") + ".png";
        File.WriteAllBytes(path, bytes);
        obClose.SetActive(false);
        obOpen.SetActive(true);
        // Hands the hint on by asking nextHelp to run IsHelp.
        nextHelp.SendMessage("IsHelp", SendMessageOptions.DontRequireReceiver);
    }

    private void Close()
    {
        obClose.SetActive(false);
        obOpen.SetActive(true);
        nextHelp.SendMessage("IsHelp", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Receiver of the IsHelp message: it plays the sound and sets help so Update starts the pulse.
    /// </summary>
    private void IsHelp()
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            if (source != null)
            {
                source.Play();
            }
        }
        help = true;
    }

    private void ShowOb()
    {
        obOpen.SetActive(true);
    }
}
