using System;
using UnityEngine;

/// <summary>
/// Plays the engine's part: builds each scene from the game's classes as the scene holds them, runs
/// frames and sends the player's clicks and the animations' events, from Home into the first level.
/// </summary>
public static class Program
{
    private static void Main()
    {
        // Home: the main camera and the start button.
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraFollow>();
        // Set right after AddComponent, which has already run Awake, and before the first frame
        // runs Start.
        Button<ButtonController>("StartGame").curentState = ButtonController.State.StartGame;
        Engine.Frame(0.1f);
        Console.WriteLine("Home: camera aspect " + Camera.main.aspect.ToString("0.00") + "; click StartGame");
        Engine.Click(GameObject.Find("StartGame"));
        Engine.Frame(0.1f);
        Console.WriteLine("opened " + Application.loadedLevelName);

        // ChoseLevel: three level buttons and the ambulance.
        for (int level = 1; level <= 3; level++)
        {
            LevelController button = Button<LevelController>("Level" + level);
            button.level = level;
            // moc runs 0, 1, 2 for levels 1 to 3, the same range as the indices of the three
            // positions given to XeMove.moc below.
            button.moc = level - 1;
            button.gameObject.AddComponent<Animator>();
            for (int i = 0; i < 2; i++)
            {
                GameObject image = new GameObject("Image");
                image.transform.parent = button.transform;
                image.AddComponent<SpriteRenderer>();
                // Each image holds two sprites, at indices 0 and 1.
                image.AddComponent<UseImageControl>().images = new[] { Blank(), Blank() };
            }
        }
        GameObject xe = new GameObject("Xe") { tag = "Xe" };
        xe.AddComponent<XeMove>().moc = new[] { new Vector3(-3f, 1f, 0f), new Vector3(0f, 2f, 0f), new Vector3(3f, 1f, 0f) };
        Engine.Frame(0.1f);
        for (int level = 1; level <= 3; level++)
        {
            // Read after one frame, so the buttons' Start and Update have already run.
            bool open = GameObject.Find("Level" + level).GetComponent<Collider2D>().enabled;
            Console.WriteLine("ChoseLevel: level " + level + (open ? " open" : " locked"));
        }
        Console.WriteLine("click level 1");
        Engine.Click(GameObject.Find("Level1"));
        // Frames keep running, stepping tweens and invokes, until a requested level is loaded at
        // the end of one of them.
        while (Application.loadedLevelName == "ChoseLevel")
        {
            Engine.Frame(0.1f);
        }
        Console.WriteLine("the ambulance reached its milestone; opened " + Application.loadedLevelName);

        // Loading: the loading animation's events.
        GameObject loading = new GameObject("Loading");
        loading.AddComponent<Loading>();
        Engine.Frame(0.1f);
        loading.SendMessage("ShowAd", SendMessageOptions.DontRequireReceiver);
        Console.WriteLine("Loading: interstitials shown " + MyAdsManager.GetNumAdsShow());
        loading.SendMessage("NextScene", SendMessageOptions.DontRequireReceiver);
        Engine.Frame(0.1f);
        Console.WriteLine("opened " + Application.loadedLevelName);
    }

    /// <summary>
    /// The Collider2D goes on first because Engine.Click only delivers mouse messages to an object
    /// whose Collider2D is enabled.
    /// </summary>
    private static T Button<T>(string name) where T : MonoBehaviour, new()
    {
        GameObject button = new GameObject(name);
        button.AddComponent<Collider2D>();
        return button.AddComponent<T>();
    }

    private static Sprite Blank()
    {
        return Sprite.Create(new Texture2D(1, 1, TextureFormat.ARGB32, false), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    }
}
