/*
 * Tests ButtonController states, the image pickers, BanhStatus and a few small components by
 * building each object by hand, firing clicks and mouse events through Engine and advancing time
 * with Run or Engine.Frame. Button starts each ButtonController with a sound, a visible obClose, a
 * hidden obOpen and nextButton, and an ItemController hint. Assertions therefore read a state
 * change as obClose turning off, obOpen turning on or the hint's checkHelp being set. Cake and
 * Layer build and index three cake layers of six four-image decorations; the layer test saves
 * choices in one scene and reads them back in the next.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using State = ButtonController.State;

/// <summary>
/// The photo, decorating, the cake layers, finishing the cake and the small parts.
/// </summary>
public class CakeTests : SceneTest
{
    /// <summary>
    /// Capture renders into an 8 × 6 render texture, shows the result on the duplicate sprite, and
    /// must leave both the camera target and RenderTexture.active cleared. Save writes a PNG into
    /// /mnt/sdcard, which the test reads and then removes.
    /// </summary>
    [Fact]
    public void CaptureShowsTheShotAndSaveWritesItAsPng()
    {
        Camera camera = Make("Main Camera").AddComponent<Camera>();
        ButtonController capture = Button(State.Capture);
        capture.rt = new RenderTexture(8, 6, 24);
        ImageControl photo = capture.obOpen.AddComponent<ImageControl>();
        photo.duplicate = Make("Duplicate", capture.obOpen);
        SpriteRenderer shot = photo.duplicate.AddComponent<SpriteRenderer>();
        photo.shadow = Make("Shadow", capture.obOpen);
        photo.shadow.SetActive(false);
        ButtonController save = Button(State.Save);
        ButtonController close = Button(State.Close);
        Engine.Frame(0.1f);
        Engine.Click(capture.gameObject);
        Assert.False(capture.obClose.activeSelf);
        Assert.True(capture.obOpen.activeSelf);
        Assert.Equal(8, shot.sprite.texture.width);
        Assert.True(photo.shadow.activeSelf);
        Assert.True(capture.source.isPlaying);
        Assert.Null(camera.targetTexture);
        Assert.Null(RenderTexture.active);

        // The listing is taken before the click so the single new file can only be the one Save
        // wrote.
        Directory.CreateDirectory("/mnt/sdcard");
        string[] before = Directory.GetFiles("/mnt/sdcard");
        Engine.Click(save.gameObject);
        string file = Directory.GetFiles("/mnt/sdcard").Except(before).Single();
        byte[] png = File.ReadAllBytes(file);
        File.Delete(file);
        // The first four bytes are the PNG signature. Bytes 16 to 23 are the big-endian width and
        // height from the IHDR chunk, 8 and 6, matching the render texture.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        Assert.Equal(new byte[] { 0, 0, 0, 8, 0, 0, 0, 6 }, png.Skip(16).Take(8));
        // Close must write no file, and both Save and Close switch obClose off, switch obOpen on
        // and hand on their hint.
        Engine.Click(close.gameObject);
        foreach (ButtonController button in new[] { save, close })
        {
            Assert.False(button.obClose.activeSelf);
            Assert.True(button.obOpen.activeSelf);
            Assert.True(button.nextHelp.GetComponent<ItemController>().checkHelp);
        }
        Assert.Equal(before, Directory.GetFiles("/mnt/sdcard"));
    }

    /// <summary>
    /// Pick items apply a decoration index to the cake and to both wall parts. UseNextImage buttons
    /// then step through the cake images, and whether the end menus and the banner change depends
    /// on what TestConnect finds.
    /// </summary>
    [Fact]
    public void PickedItemsDecorateAndTheLastImageShowsTheEndMenusWhenConnected()
    {
        UseImageControl cake = Images(Make("Cake"), 3);
        GameObject wall = Make("Wall");
        NenController nen = wall.AddComponent<NenController>();
        nen.sub = new[] { Images(Make("Left"), 3).gameObject, Images(Make("Right"), 3).gameObject };
        PickItem[] picks = { Make<PickItem>("Rose"), Make<PickItem>("Paper") };
        picks[0].obRun = cake.gameObject;
        picks[1].obRun = wall;
        foreach (PickItem pick in picks)
        {
            pick.index = 2;
            pick.effect = Make("Sparkle");
        }
        GameObject cam = Make("Main Camera");
        Camera camera = cam.AddComponent<Camera>();
        FullScreen fullScreen = cam.AddComponent<FullScreen>();
        GameObject offline = Make("LoadAdsApp");
        offline.AddComponent<TestConnect>();
        ButtonController[] buttons = { Button(State.UseNextImage), Button(State.UseNextImage) };
        foreach (ButtonController button in buttons)
        {
            button.obOpen = cake.gameObject;
            button.level = 2;
            button.help = true;
            button.isEnd = true;
            button.menu1 = Make("Menu1");
            button.menu2 = Make("Menu2");
            button.menu1.SetActive(false);
            button.menu2.SetActive(false);
        }
        // With no network and a banner shown, the FullScreen camera's rect starts at y = 0.1.
        Application.internetReachability = NetworkReachability.NotReachable;
        MyAdsManager.ShowBanner();
        Engine.Frame(0.1f);
        Assert.Equal(0.1f, camera.rect.y);
        // Each pick applies its index of 2, to the cake directly and to the wall through both
        // NenController sub objects, and spawns a Sparkle copy.
        foreach (PickItem pick in picks)
        {
            Engine.Click(pick.gameObject);
        }
        Assert.Equal(2, cake.id);
        Assert.All(nen.sub, s => Assert.Equal(2, s.GetComponent<UseImageControl>().id));
        Assert.NotNull(GameObject.Find("Sparkle(Clone)"));

        // Starting from id 2 with level 2, three clicks give 0, 1, 0, so the images wrap within
        // the first two. Offline, help is cleared, but menu1 stays hidden and the banner remains.
        int[] shown = Enumerable.Range(0, 3).Select(i => { Engine.Click(buttons[0].gameObject); return cake.id; }).ToArray();
        Assert.Equal(new[] { 0, 1, 0 }, shown);
        Assert.False(buttons[0].help);
        Assert.False(buttons[0].menu1.activeSelf);
        Assert.True(MyAdsManager.banner.visible);

        // The offline LoadAdsApp is deactivated and a new one is made under LAN reachability.
        // After the next click the banner is hidden, the camera uses the full height, and both
        // menus show.
        offline.SetActive(false);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Make("LoadAdsApp").AddComponent<TestConnect>();
        Engine.Frame(0.1f);
        Engine.Click(buttons[1].gameObject);
        Engine.Frame(0.1f);
        Assert.False(MyAdsManager.banner.visible);
        Assert.False(fullScreen.EnableBanner);
        Assert.Equal(1f, camera.rect.height);
        Assert.True(buttons[1].menu1.activeSelf && buttons[1].menu2.activeSelf);
        // Once shown, the menus are not shown again: a later click leaves menu1 hidden.
        buttons[1].menu1.SetActive(false);
        Engine.Click(buttons[1].gameObject);
        Assert.False(buttons[1].menu1.activeSelf);
    }

    /// <summary>
    /// Layer k's man1 shows k + 1 (1, 2, 3) and man2 shows 3 - k (3, 2, 1), so a mixed-up layer
    /// would fail. SetMan1 and SetMan2 store them, and after Engine.NewScene a BanhStatus with Man
    /// 3 restores them.
    /// </summary>
    [Fact]
    public void LaterScenesShowTheCakeLayersChosenAtEarlierSteps()
    {
        BanhStatus step = Cake(1);
        for (int k = 0; k < 3; k++)
        {
            Layer(step, k).man1.GetComponent<UseImageControl>().Show(k + 1);
            Layer(step, k).man2.GetComponent<UseImageControl>().Show(3 - k);
        }
        step.SetMan1();
        step.SetMan2();
        Engine.Frame(0.1f);
        // man3 was never chosen, so its sprite stays null here and after the reload.
        Assert.Null(Layer(step, 0).man3.GetComponent<SpriteRenderer>().sprite);

        Engine.NewScene();
        BanhStatus later = Cake(3);
        Engine.Frame(0.1f);
        for (int k = 0; k < 3; k++)
        {
            Assert.Equal(k + 1, Layer(later, k).man1.GetComponent<UseImageControl>().id);
            Assert.Equal(3 - k, Layer(later, k).man2.GetComponent<UseImageControl>().id);
            Assert.Null(Layer(later, k).man3.GetComponent<SpriteRenderer>().sprite);
        }
        // The restore does not repeat: a man1 set to 0 afterwards is still 0 a frame later.
        Layer(later, 0).man1.GetComponent<UseImageControl>().Show(0);
        Engine.Frame(0.1f);
        Assert.Equal(0, Layer(later, 0).man1.GetComponent<UseImageControl>().id);
    }

    /// <summary>
    /// EndGame hides its own renderer and collider at once. The next button is still hidden at
    /// 1.875 s and appears after one more 0.125 s frame, together with obCam. By then the
    /// Banh-tagged cake has moved in x and y but kept its z of 0.5.
    /// </summary>
    [Fact]
    public void EndGameMovesTheCakeThenShowsTheNextButton()
    {
        GameObject banh = Make("Banh");
        banh.tag = "Banh";
        banh.transform.position = new Vector3(1f, 2f, 0.5f);
        ButtonController end = Button(State.EndGame);
        end.obCam = Make("Cam");
        end.obCam.SetActive(false);
        end.gameObject.AddComponent<SpriteRenderer>();
        Engine.Frame(0.125f);
        Engine.Click(end.gameObject);
        Assert.True(end.source.isPlaying);
        Assert.False(end.obClose.activeSelf);
        Assert.True(end.obOpen.activeSelf);
        Assert.False(end.renderer.enabled);
        Assert.False(end.collider2D.enabled);
        Run(1.875f);
        Assert.False(end.nextButton.activeSelf);
        Engine.Frame(0.125f);
        Assert.True(end.nextButton.activeSelf);
        Assert.True(end.obCam.activeSelf);
        Assert.Equal(new Vector3(-0.11f, -0.94f, 0.5f), banh.transform.position);

        // NextState, BackState and ShowOb all show obOpen, but only ShowOb keeps obClose and the
        // button active while the next button stays hidden.
        foreach (State state in new[] { State.NextState, State.BackState, State.ShowOb })
        {
            ButtonController button = Button(state);
            Engine.Click(button.gameObject);
            Assert.True(button.obOpen.activeSelf);
            Assert.Equal(state == State.ShowOb, button.obClose.activeSelf && button.gameObject.activeSelf && !button.nextButton.activeSelf);
        }
        // An IsHelp message on a Next button plays its sound and, 0.5 s later, has grown the
        // button past a scale of 1.15.
        ButtonController hint = Button(State.Next);
        hint.gameObject.SendMessage("IsHelp", SendMessageOptions.DontRequireReceiver);
        Run(0.5f);
        Assert.True(hint.source.isPlaying);
        Assert.True(hint.transform.localScale.x > 1.15f);
    }

    /// <summary>
    /// DialogController slides from begin toward the origin over timeMove, Noisoi follows the
    /// pointer while held, HelpControl changes its scale over time, and PlaySoundController with
    /// isNowPlay plays after time seconds under the Sound preference.
    /// </summary>
    [Fact]
    public void SmallPartsSlideFollowPulseAndPlayTheirSound()
    {
        Make("Main Camera").tag = "MainCamera";
        GameObject.Find("Main Camera").AddComponent<Camera>();
        DialogController dialog = Make<DialogController>("Dialog");
        dialog.begin = new Vector3(0f, 5f, 0f);
        dialog.timeMove = 1f;
        Noisoi noisoi = Make<Noisoi>("Noisoi");
        noisoi.transform.position = new Vector3(1f, 0f, 2f);
        HelpControl pulse = Make<HelpControl>("Pulse");
        PlaySoundController later = Make<PlaySoundController>("Later");
        later.source = Sound(later);
        later.isNowPlay = true;
        later.time = 1f;
        // At 0.5 s the dialog is between y = 5 and 0. Noisoi has taken y 2.5 from the pointer
        // while keeping its x of 1 and its z of 2.
        Input.mousePosition = new Vector3(800f, 450f, 0f);
        Engine.Mouse(noisoi.gameObject, "OnMouseDown");
        Run(0.5f);
        Assert.InRange(dialog.transform.position.y, 0.1f, 4.9f);
        Assert.Equal(new Vector3(1f, 2.5f, 2f), noisoi.transform.position);
        Assert.True(pulse.transform.localScale.y > 1.15f);
        // After release, with the pointer moved to (0, 0), Noisoi stays at y 2.5, so it follows
        // only while held.
        Engine.Mouse(noisoi.gameObject, "OnMouseUp");
        Input.mousePosition = Vector3.zero;
        Run(0.375f);
        Assert.Equal(2.5f, noisoi.transform.position.y);
        Assert.True(pulse.transform.localScale.y < 1.15f);
        // Dialog and delayed sound both finish at 1 s. At 0.875 s the sound is silent; after one
        // more 0.125 s frame the dialog is at the origin and the sound plays.
        Assert.False(later.source.isPlaying);
        Engine.Frame(0.125f);
        Assert.Equal(Vector3.zero, dialog.transform.position);
        Assert.True(later.source.isPlaying);

        // A Sound preference of 1 keeps Play silent and 0 lets it play; Stop silences the source.
        PlayerPrefs.SetInt("Sound", 1);
        later.Stop();
        Assert.False(later.source.isPlaying);
        later.Play();
        Assert.False(later.source.isPlaying);
        PlayerPrefs.SetInt("Sound", 0);
        later.Play();
        Assert.True(later.source.isPlaying);
    }

    /// <summary>
    /// Names the button after its state so several buttons can share a scene. It starts them with
    /// obClose visible and obOpen and nextButton hidden, so a test can see whether a click flips
    /// them.
    /// </summary>
    private static ButtonController Button(State state)
    {
        ButtonController button = Make<ButtonController>(state.ToString());
        button.curentState = state;
        button.source = Sound(button);
        button.obClose = Make("Close of " + state);
        button.obOpen = Make("Open of " + state);
        button.obOpen.SetActive(false);
        button.nextButton = Make("Next of " + state);
        button.nextButton.SetActive(false);
        button.nextHelp = Make<ItemController>("Hint of " + state).gameObject;
        return button;
    }

    /// <summary>
    /// Builds a BanhStatus for the given Man with layers Tang1 to Tang3. Each layer's man1 to man6
    /// get a new four-image object.
    /// </summary>
    private static BanhStatus Cake(int man)
    {
        BanhStatus status = Make<BanhStatus>("Banh");
        status.Man = man;
        GameObject[] layers = new GameObject[3];
        for (int k = 0; k < 3; k++)
        {
            UseSubGameobject layer = Make<UseSubGameobject>("Tang" + (k + 1));
            GameObject[] decorations = Enumerable.Range(1, 6).Select(n => Images(Make("Man" + n), 4).gameObject).ToArray();
            layer.man1 = decorations[0];
            layer.man2 = decorations[1];
            layer.man3 = decorations[2];
            layer.man4 = decorations[3];
            layer.man5 = decorations[4];
            layer.man6 = decorations[5];
            layers[k] = layer.gameObject;
        }
        status.tang1 = layers[0];
        status.tang2 = layers[1];
        status.tang3 = layers[2];
        return status;
    }

    /// <summary>
    /// Index 0 to 2 selects tang1 to tang3; any other index throws from the array lookup.
    /// </summary>
    private static UseSubGameobject Layer(BanhStatus status, int index)
    {
        return new[] { status.tang1, status.tang2, status.tang3 }[index].GetComponent<UseSubGameobject>();
    }
}
