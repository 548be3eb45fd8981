/*
 * Drives the home, level map, loading and level-end scripts through the Engine harness from
 * SceneTest. Each test builds only the objects a screen needs, advances frames, clicks or sends
 * messages, then checks the camera aspect, the dialog, PlayerPrefs, the loaded scene name and the
 * ad counters. Application.loadedLevelName stays "" after a click and changes only on a later
 * frame, so each click that changes the scene is followed by a frame before the assert. Steps
 * inside one test share the scene and settings, so their order matters.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Home menu, level map, loading screen and level end.
/// </summary>
public class MenuTests : SceneTest
{
    [Fact]
    public void HomeMenuSetsTheAspectTogglesTheQuitDialogAndOpensScenes()
    {
        GameObject cam = Make("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        GameObject dialog = Make("Dialog");
        // The hidden dialog is handed to CameraFollow as its action, and the Escape presses below
        // are expected to toggle it.
        cam.AddComponent<CameraFollow>().action = dialog;
        dialog.SetActive(false);
        GameObject yes = Item("Yes", ItemController.State.Yes, dialog);
        GameObject no = Item("No", ItemController.State.No, dialog);
        // Cleared so that the last assert reflects only the Yes click.
        Application.quitRequested = false;
        Engine.Frame(0.1f);
        // One frame is enough for the camera aspect to become 5/3, checked to four decimals.
        Assert.Equal(5 / 3f, Camera.main.aspect, 4);
        Input.PressKey(KeyCode.Escape);
        Engine.Frame(0.1f);
        Engine.Frame(0.1f);
        Assert.True(dialog.activeSelf);
        Engine.Click(no);
        Assert.False(dialog.activeSelf);
        Input.PressKey(KeyCode.Escape);
        Engine.Frame(0.1f);
        Assert.True(dialog.activeSelf);
        Input.PressKey(KeyCode.Escape);
        Engine.Frame(0.1f);
        Assert.False(dialog.activeSelf);
        // Escape reopens the dialog here, so the Yes click that follows is expected to request
        // quitting.
        Input.PressKey(KeyCode.Escape);
        Engine.Frame(0.1f);
        Engine.Click(yes);
        Assert.True(Application.quitRequested);

        MyAdsManager.moreGameUrl = "market://more-games";
        Engine.Click(Button(ButtonController.State.MoreGame));
        Assert.Equal("market://more-games", Application.openedUrl);
        Assert.Equal("ChoseLevel", Opens(Button(ButtonController.State.StartGame)));
        Assert.Equal("Home", Opens(Button(ButtonController.State.Home)));
        Assert.Equal("ChoseLevel", Opens(Item("ChoseLevel", ItemController.State.ChoseLevel)));
        Assert.Equal("Home", Opens(Item("Home", ItemController.State.Home)));
    }

    [Fact]
    public void OpenLevelsJumpInTurnAndTheChosenOneSendsTheAmbulance()
    {
        // With Level saved as 2, levels 1 and 2 count as open: they show their first image and
        // keep their colliders on, while level 3 shows its second image and has its collider off.
        PlayerPrefs.SetInt("Level", 2);
        LevelController[] levels = new LevelController[3];
        for (int i = 0; i < 3; i++)
        {
            levels[i] = Make<LevelController>("Level" + (i + 1));
            levels[i].level = i + 1;
            // moc indexes xe.moc, so choosing level 2 (moc 1) should move the ambulance to
            // xe.moc[1].
            levels[i].moc = i;
            levels[i].gameObject.AddComponent<Animator>();
            Images(Make("Road", levels[i].gameObject), 2);
            Images(Make("Sign", levels[i].gameObject), 2);
        }
        XeMove xe = Make<XeMove>("Xe");
        xe.gameObject.tag = "Xe";
        xe.moc = new[] { new Vector3(-3f, 1f, 0f), new Vector3(0f, 2f, 0f), new Vector3(3f, 1f, 0f) };
        Engine.Frame(0.125f);
        for (int i = 0; i < 3; i++)
        {
            foreach (UseImageControl image in new[] { 0, 1 }.Select(c => levels[i].transform.GetChild(c).GetComponent<UseImageControl>()))
            {
                Assert.Same(image.images[i < 2 ? 0 : 1], image.GetComponent<SpriteRenderer>().sprite);
            }
            Assert.Equal(i < 2, levels[i].collider2D.enabled);
        }
        // Only open levels take turns jumping: level 1 first, then level 2 after level 1 gets
        // SetDefaultState, then level 1 again.
        Run(1f);
        Assert.Equal(new[] { 1, 0, 0 }, levels.Select(AnimatorState));
        levels[0].gameObject.SendMessage("SetDefaultState", SendMessageOptions.DontRequireReceiver);
        Run(3f);
        Assert.Equal(new[] { 0, 1, 0 }, levels.Select(AnimatorState));
        levels[1].gameObject.SendMessage("SetDefaultState", SendMessageOptions.DontRequireReceiver);
        Run(3f);
        Assert.Equal(new[] { 1, 0, 0 }, levels.Select(AnimatorState));

        // Level 3 is locked, so clicking it leaves Scene at 0. Clicking level 2 saves Scene as 2.
        Engine.Click(levels[2].gameObject);
        Assert.Equal(0, PlayerPrefs.GetInt("Scene"));
        Engine.Click(levels[1].gameObject);
        Assert.Equal(2, PlayerPrefs.GetInt("Scene"));
        // Run makes 15 frames of 0.125 s here, which is 1.875 s. Loading must still be closed then
        // and open only after the 16th frame, 2 s after the click.
        Run(1.875f);
        Assert.Equal("", Application.loadedLevelName);
        Engine.Frame(0.125f);
        Assert.Equal("Loading", Application.loadedLevelName);
        Assert.Equal(xe.moc[1], xe.transform.position);
    }

    [Fact]
    public void LoadingHidesTheBannerShowsFourInterstitialsAtMostAndOpensTheSavedLevel()
    {
        // Five Loading screens in a row, with the ad counter rising by one each time until it
        // stops at 4.
        for (int i = 0; i < 5; i++)
        {
            int shown = MyAdsManager.GetNumAdsShow();
            MyAdsManager.ShowBanner();
            GameObject loading = new GameObject("Loading");
            loading.AddComponent<Loading>();
            // The banner is hidden as soon as Loading is added, before any frame runs, and shows
            // again once the next scene loads.
            Assert.False(MyAdsManager.banner.visible);
            Engine.Frame(0.1f);
            loading.SendMessage("ShowAd", SendMessageOptions.DontRequireReceiver);
            loading.SendMessage("NextScene", SendMessageOptions.DontRequireReceiver);
            Assert.Equal(shown < 4 ? shown + 1 : shown, MyAdsManager.GetNumAdsShow());
            Engine.Frame(0.1f);
            Assert.Equal(i == 0 ? "Man1" : "Man2", Application.loadedLevelName);
            Assert.True(MyAdsManager.banner.visible);
            PlayerPrefs.SetInt("Scene", 2);
        }
        Assert.Equal(4, MyAdsManager.GetNumAdsShow());
    }

    [Fact]
    public void NextRaisesTheLevelAndOpensLoadingWithoutLoweringIt()
    {
        ButtonController next = Make<ButtonController>("Next");
        next.curentState = ButtonController.State.Next;
        // Next on level 3 saves both Level and Scene as 4, plays the click and opens Loading one
        // frame later.
        next.level = 3;
        AudioSource click = next.source = Sound(next);
        Engine.Frame(0.1f);
        Engine.Click(next.gameObject);
        Assert.Equal(4, PlayerPrefs.GetInt("Level"));
        Assert.Equal(4, PlayerPrefs.GetInt("Scene"));
        Assert.True(click.isPlaying);
        Assert.Equal("", Application.loadedLevelName);
        Engine.Frame(0.1f);
        Assert.Equal("Loading", Application.loadedLevelName);

        // With Sound saved as 1, the click is expected not to play.
        PlayerPrefs.SetInt("Sound", 1);
        next = Make<ButtonController>("Next");
        next.curentState = ButtonController.State.Next;
        // Level 1 is below the saved 4, so Level stays 4 while Scene becomes 2.
        next.level = 1;
        click = next.source = Sound(next);
        Engine.Click(next.gameObject);
        Assert.Equal(4, PlayerPrefs.GetInt("Level"));
        Assert.Equal(2, PlayerPrefs.GetInt("Scene"));
        Assert.False(click.isPlaying);
    }

    private static GameObject Button(ButtonController.State state)
    {
        ButtonController button = Make<ButtonController>(state.ToString());
        button.curentState = state;
        return button.gameObject;
    }

    private static GameObject Item(string name, ItemController.State state, GameObject parent = null)
    {
        ItemController item = Make<ItemController>(name, parent);
        item.curentState = state;
        return item.gameObject;
    }

    /// <summary>
    /// Clicks the object and runs one 0.1 s frame, because the scene name changes only on a frame.
    /// </summary>
    private static string Opens(GameObject button)
    {
        Engine.Click(button);
        Engine.Frame(0.1f);
        return Application.loadedLevelName;
    }
}
