/*
 * Drives ActionControl and ActionController through scripted scenes. Each test builds tools with
 * the Tool helper, advances time with Run or Engine.Frame, and fakes pointer, click and trigger
 * events through Engine. It then asserts positions, animator states, hint objects and sounds. Tool
 * gives every tool the Spot tag as checkTag, the shared snap position posAction and a value of 3,
 * and several snap and animator-state checks rest on those defaults. The constructor fixes the
 * camera and the pointer, and every drag assertion here expects the dragged object at world x = 5.
 */
using UnityEngine;
using Xunit;
using Help = ActionControl.TypeHelp;

/// <summary>
/// Drag-and-drop treatment and the click steps of ActionControl and ActionController.
/// </summary>
public class ActionTests : SceneTest
{
    /// <summary>
    /// Snap target given to every tool by Tool. It separates a drop that places the tool here from
    /// one that leaves the tool on the spot at (-1, 1, 0) or sends it back where it started.
    /// </summary>
    private static readonly Vector3 posAction = new Vector3(2f, 2f, 0f);

    /// <summary>
    /// xUnit creates a new instance for each test, so every test starts with a main camera at z =
    /// -10 and the pointer at screen (800, 300). The tests expect this pointer to map to world x =
    /// 5 while a tool is dragged.
    /// </summary>
    public ActionTests()
    {
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        cam.transform.position = new Vector3(0f, 0f, -10f);
        Input.mousePosition = new Vector3(800f, 300f, 0f);
    }

    /// <summary>
    /// Keo in the RunAnimation state shows a moving hint hand; pressing drags the tool, and
    /// releasing without an accepted drop restores it. Keo2 moves its hand between begin and end.
    /// The Dacbiet and Plus states hide their hint while held and restore differently on release.
    /// </summary>
    [Fact]
    public void DraggedToolsFollowThePointerAndComeBackUnlessADropWasAccepted()
    {
        ActionControl keo = Tool("Huyetap", Help.Keo);
        keo.transform.position = new Vector3(1f, 1f, 2f);
        keo.end = new Vector3(4f, 1f, 0f);
        keo.curentState = ActionControl.State.RunAnimation;
        ActionControl keo2 = Tool("Kim", Help.Keo2);
        keo2.begin = new Vector3(-1f, -1f, 0f);
        keo2.end = new Vector3(3f, 3f, 0f);
        ActionControl dacbiet = Tool("Thuoc", Help.Keo3);
        dacbiet.curentState = ActionControl.State.Dacbiet;
        Make("Cap", dacbiet.gameObject);
        GameObject lid = Make("Lid", dacbiet.gameObject);
        ActionControl plus = Tool("Thuoc", Help.Keo3);
        plus.curentState = ActionControl.State.Plus;
        plus.begin = new Vector3(0.5f, 0.5f, 0f);
        plus.value = 0;
        // At both 0.75 s and 1.5 s the hand must lie strictly between the tool's x of 1 and its
        // end x of 4, so it is still travelling rather than resting at either end.
        Run(0.75f);
        Assert.InRange(keo.obHelp.transform.position.x, 1.1f, 3.9f);
        Run(1.5f);
        Assert.InRange(keo.obHelp.transform.position.x, 1.1f, 3.9f);

        // While held, the tool takes the pointer's x of 5 but keeps its own z of 2, so dragging
        // does not change its depth.
        Engine.Mouse(keo.gameObject, "OnMouseDown");
        Engine.Frame(0.125f);
        Assert.Equal(5f, keo.transform.position.x, 3);
        Assert.Equal(2f, keo.transform.position.z);
        // A release with no trigger in between counts as no drop: the tool returns to exactly (1,
        // 1, 2) and its animator state goes back to 0.
        Engine.Mouse(keo.gameObject, "OnMouseUp");
        Engine.Mouse(keo.gameObject, "OnMouseUpAsButton");
        Assert.Equal(new Vector3(1f, 1f, 2f), keo.transform.position);
        Assert.Equal(0, AnimatorState(keo));

        // While Keo2 is held its hint hand sits at end, and an empty release returns the hand to
        // begin. After a trigger with a spot, the release instead leaves the hand at end and the
        // tool on the spot.
        Engine.Mouse(keo2.gameObject, "OnMouseDown");
        Assert.Equal(keo2.end, keo2.obHelp.transform.position);
        Engine.Mouse(keo2.gameObject, "OnMouseUp");
        Assert.Equal(keo2.begin, keo2.obHelp.transform.position);
        Engine.Mouse(keo2.gameObject, "OnMouseDown");
        Engine.Trigger(keo2.gameObject, Spot());
        Engine.Mouse(keo2.gameObject, "OnMouseUp");
        Assert.Equal(keo2.end, keo2.obHelp.transform.position);
        // Spot() builds a new object on each call, so this comparison only checks the fixed (-1,
        // 1, 0).
        Assert.Equal(Spot().transform.position, keo2.transform.position);

        // Pressing either tool hides its hint hand, and pressing Dacbiet also hides its Lid child.
        foreach (ActionControl tool in new[] { dacbiet, plus })
        {
            Engine.Mouse(tool.gameObject, "OnMouseDown");
            Assert.False(tool.obHelp.activeSelf);
        }
        Assert.False(lid.activeSelf);
        // One frame of dragging brings Plus to the pointer's x of 5 as well.
        Engine.Frame(0.125f);
        Assert.Equal(5f, plus.transform.position.x, 3);
        foreach (ActionControl tool in new[] { dacbiet, plus })
        {
            Engine.Mouse(tool.gameObject, "OnMouseUp");
        }
        // On release Dacbiet goes back to (0, 0, 0) and shows its hint and Lid again. Plus returns
        // to its begin of (0.5, 0.5, 0) in local space and keeps its hint hidden.
        Assert.Equal(Vector3.zero, dacbiet.transform.position);
        Assert.True(dacbiet.obHelp.activeSelf);
        Assert.True(lid.activeSelf);
        Assert.Equal(plus.begin, plus.transform.localPosition);
        Assert.False(plus.obHelp.activeSelf);
    }

    /// <summary>
    /// A trigger with the spot is enough to finish these drops, with no press or release. The wall
    /// trigger first shows that an object tagged Wall is not accepted, because the collider stays
    /// on.
    /// </summary>
    [Fact]
    public void ASingleDropSnapsTheToolAndRunsItsStep()
    {
        AudioSource ouch = Make("Ouch").AddComponent<AudioSource>();
        GameObject wall = Make("Wall");
        wall.tag = "Wall";
        ActionControl huyetap = Tool("Huyetap", Help.Keo);
        huyetap.end = new Vector3(4f, 0f, 0f);
        ActionControl kimtiem = Tool("Kimtiem");
        ActionControl kimtiem2 = Tool("Kimtiem2");
        GameObject bed = Make("Bed");
        bed.transform.position = new Vector3(1f, 0f, 0f);
        kimtiem2.obAction = new[] { bed };
        ActionControl tho1 = Tool("Tho1");
        ActionControl kham = Tool("Kham");
        kham.obAction = new[] { Make("Shown") };
        kham.obAction[0].SetActive(false);
        ActionControl[] tools = { huyetap, kimtiem, kimtiem2, tho1, kham };
        Engine.Frame(0.125f);
        Engine.Trigger(huyetap.gameObject, wall);
        Assert.True(huyetap.collider2D.enabled);
        // Every accepted drop turns the tool's collider and hint hand off.
        foreach (ActionControl tool in tools)
        {
            Engine.Trigger(tool.gameObject, Spot());
            Assert.False(tool.collider2D.enabled);
            Assert.False(tool.obHelp.activeSelf);
        }
        // Huyetap snaps to posAction, and both it and Kimtiem reach animator state 3, which
        // matches the value of 3 set by Tool. The Ouch source is not assigned to any tool here,
        // yet it is expected to be playing after the drops.
        Assert.Equal(posAction, huyetap.transform.position);
        Assert.Equal(3, AnimatorState(huyetap));
        Assert.Equal(3, AnimatorState(kimtiem));
        Assert.True(ouch.isPlaying);
        // Tho1 hands on the hint at once and Kham shows its hidden obAction, but Kimtiem2 has not
        // hinted yet.
        Assert.True(Hinted(tho1));
        Assert.True(kham.obAction[0].activeSelf);
        Assert.False(Hinted(kimtiem2));
        // After 1.5 s the bed in Kimtiem2's obAction and the tool itself have both moved, and only
        // then is the hint handed on.
        Run(1.5f);
        Assert.Equal(new Vector3(3.6f, -1.34f, 0f), bed.transform.position);
        Assert.Equal(4.6f, kimtiem2.transform.position.x, 3);
        Assert.True(Hinted(kimtiem2));
        // 0.75 s later, Huyetap's hint hand rests exactly at end, (4, 0, 0).
        Run(0.75f);
        Assert.Equal(huyetap.end, huyetap.obHelp.transform.position);
    }

    /// <summary>
    /// Kim, ThuocTmp and KhanLau each finish in one press, trigger and release. The marking tools,
    /// with value 2, need two spot drops: the first changes the spot it touches and the second ends
    /// the step.
    /// </summary>
    [Fact]
    public void TreatingDropsMarkEachSpotAndTheLastOneHandsOn()
    {
        ActionControl kim = Tool("Kim");
        ActionControl thuocTmp = Tool("ThuocTmp");
        Make("Cap", thuocTmp.gameObject);
        GameObject lid = Make("Lid", thuocTmp.gameObject);
        ActionControl khanLau = Tool("KhanLau");
        ActionControl[] marking = { Tool("Thuoc"), Tool("Kem"), Tool("Khan"), Tool("HiddenObTrigger") };
        GameObject box = Make("Box");
        GameObject inBox = Make("InBox", box);
        foreach (ActionControl tool in marking)
        {
            tool.value = 2;
            tool.obAction = new[] { inBox };
        }
        Engine.Frame(0.125f);
        GameObject spot = Spot();
        foreach (ActionControl tool in new[] { kim, thuocTmp, khanLau })
        {
            Engine.Mouse(tool.gameObject, "OnMouseDown");
            Engine.Trigger(tool.gameObject, spot);
            Engine.Mouse(tool.gameObject, "OnMouseUp");
        }
        // Expected animator states are 1 for Kim and ThuocTmp and 2 for KhanLau. The first two
        // stay on the spot, KhanLau snaps to posAction, and ThuocTmp hides its Lid child.
        Assert.Equal(new[] { 1, 1, 2 }, new[] { AnimatorState(kim), AnimatorState(thuocTmp), AnimatorState(khanLau) });
        Assert.Equal(spot.transform.position, kim.transform.position);
        Assert.Equal(spot.transform.position, thuocTmp.transform.position);
        Assert.Equal(posAction, khanLau.transform.position);
        Assert.False(lid.activeSelf);

        // Each pass turns the box collider off and sets the tool's animator state to 1 before the
        // drag, so the box and state-0 checks below come only from this tool's drops.
        for (int i = 0; i < marking.Length; i++)
        {
            ActionControl tool = marking[i];
            box.collider2D.enabled = false;
            tool.GetComponent<Animator>().SetInteger("state", 1);
            Engine.Mouse(tool.gameObject, "OnMouseDown");
            Engine.Frame(0.125f);
            // The first drop keeps the spot active for Thuoc, Kem and Khan and sets its image id
            // to 1, 2 and 3 in turn. HiddenObTrigger (i = 3) deactivates the spot, leaves id 0 and
            // turns on the spot's first child. The drag goes on, since the tool is still at x = 5
            // and has not hinted.
            GameObject first = Spot();
            Engine.Trigger(tool.gameObject, first);
            Assert.Equal(i < 3, first.activeSelf);
            Assert.Equal(i < 3 ? i + 1 : 0, first.GetComponent<UseImageControl>().id);
            Assert.Equal(i == 3, first.transform.GetChild(0).gameObject.activeSelf);
            Assert.False(Hinted(tool));
            Assert.Equal(5f, tool.transform.position.x, 3);
            // A second, new spot ends the step: the hint is handed on, the animator state is 0,
            // and the tool is back at the origin with its collider off. Only Thuoc and Kem (i < 2)
            // turn the box collider back on.
            Engine.Trigger(tool.gameObject, Spot());
            Assert.True(Hinted(tool));
            Assert.Equal(0, AnimatorState(tool));
            Assert.Equal(Vector3.zero, tool.transform.position);
            Assert.False(tool.collider2D.enabled);
            Assert.Equal(i < 2, box.collider2D.enabled);
        }
    }

    /// <summary>
    /// The two cases swap which serving goes first. Both servings share one hint object, and the
    /// test follows how that hint is set when the second serving finishes.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DroppedFoodAndDrinksFeedTheCharacterAndTheLastOneHandsOn(bool drinkFirst)
    {
        GameObject plate = Plate();
        Transform tray = plate.transform.parent;
        CharacterController mom = Character("Mom");
        mom.gameObject.tag = "Spot";
        mom.transform.position = new Vector3(-2f, 1f, 0f);
        ActionControl cake = Tool("Eat", Help.Keo3, plate);
        ActionControl milk = Tool("Drink", Help.Keo3, plate);
        cake.obAction = new[] { mom.gameObject, milk.gameObject };
        milk.obAction = new[] { mom.gameObject, cake.gameObject };
        foreach (ActionControl food in new[] { cake, milk })
        {
            food.value = 2;
            food.playEffect = true;
            food.effect = Make("Effect");
            food.obNext = cake.obNext;
        }
        ActionControl first = drinkFirst ? milk : cake;
        ActionControl last = drinkFirst ? cake : milk;
        // cake.obNext is shared by both servings, so this sets the single hint's starting active
        // state to match drinkFirst.
        last.obNext.SetActive(drinkFirst);
        Engine.Frame(0.125f);
        // The tray is moved off the origin so the final check can show that it is brought back
        // after the last serving.
        tray.position = new Vector3(5f, 0f, 0f);
        // The same trigger is sent twice, but indexCheck ends at 1, so the repeat is not counted.
        Engine.Trigger(first.gameObject, mom.gameObject);
        Engine.Trigger(first.gameObject, mom.gameObject);
        Assert.Equal(1, ActionControl.indexCheck);
        Assert.Equal(mom.transform.position, first.transform.position);
        // Mom's animator is expected at 4 while drinking and 2 while eating. The other serving's
        // collider stays off until the 3 s reaction is over.
        Assert.Equal(drinkFirst ? 4 : 2, AnimatorState(mom));
        Assert.False(last.collider2D.enabled);
        Run(3f);
        Assert.Equal(0, AnimatorState(mom));
        Assert.True(last.collider2D.enabled);
        Assert.True(first.source.isPlaying);
        Assert.NotNull(GameObject.Find("Effect(Clone)"));
        // After its reaction the drink is deactivated and the cake stays active, whichever came
        // first; the same rule decides last's activeSelf below.
        Assert.Equal(!drinkFirst, first.gameObject.activeSelf);

        // The second serving resets indexCheck to 0 and shows the shared hint, whose checkHelp is
        // expected true only in the drink-first case. One second later the tray is back at the
        // origin.
        Engine.Trigger(last.gameObject, mom.gameObject);
        Run(3f);
        Assert.Equal(0, ActionControl.indexCheck);
        Assert.Equal(0, AnimatorState(mom));
        Assert.True(last.source.isPlaying);
        Assert.Equal(drinkFirst, last.gameObject.activeSelf);
        Assert.True(last.obNext.activeSelf);
        Assert.Equal(drinkFirst, Hinted(last));
        Run(1f);
        Assert.Equal(Vector3.zero, tray.position);
    }

    /// <summary>
    /// Click states come first. RunAnimation resets a scaled tool to scale 1 and sets animator
    /// state 3, NextHelp hands on the hint with sound and effect, and ChangeImage shows image id 2
    /// and disables the tool. The animation-event messages are then sent straight to a bare
    /// ActionControl named Tray.
    /// </summary>
    [Fact]
    public void ClickStepsRunTheirStateAndTheSceneEventsMoveTheTool()
    {
        ActionControl animated = Tool("RunAnimation", Help.Chi);
        animated.startHelp = true;
        animated.playSound = true;
        animated.collider2D.enabled = false;
        animated.obHelp.SetActive(false);
        ActionControl next = Tool("NextHelp", Help.Scale);
        next.playEffect = true;
        next.effect = Make("Effect");
        ActionControl change = Tool("ChangeImage", Help.Chi);
        Images(change.gameObject, 4);
        change.value = 2;
        change.obNext.SetActive(false);
        // Tray is made without Tool and becomes change's obAction, starting at animator state 1.
        ActionControl events = Make<ActionControl>("Tray");
        events.gameObject.AddComponent<Animator>().SetInteger("state", 1);
        change.obAction = new[] { events.gameObject };
        ActionControl shower = Tool("Shower", Help.Keo3);
        shower.startHelp = true;
        shower.obAction = new[] { Make("Water") };
        shower.obAction[0].SetActive(false);
        animated.curentState = ActionControl.State.RunAnimation;
        next.curentState = ActionControl.State.NextHelp;
        change.curentState = ActionControl.State.ChangeImage;
        // After one frame, startHelp with playSound turns the disabled tool on, with collider and
        // hint back and sound playing. Shower, a Keo3 tool with startHelp, shows its hidden
        // obAction.
        Engine.Frame(0.125f);
        Assert.True(animated.collider2D.enabled);
        Assert.True(animated.obHelp.activeSelf);
        Assert.True(animated.source.isPlaying);
        Assert.True(shower.obAction[0].activeSelf);

        // Setting the scale to 1.2 lets the test see the click put it back to (1, 1, 1).
        animated.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
        foreach (ActionControl tool in new[] { animated, next, change })
        {
            Engine.Click(tool.gameObject);
            Assert.False(tool.obHelp.activeSelf);
        }
        Assert.Equal(new Vector3(1f, 1f, 1f), animated.transform.localScale);
        Assert.Equal(3, AnimatorState(animated));
        Assert.True(Hinted(next));
        Assert.True(next.source.isPlaying);
        Assert.NotNull(GameObject.Find("Effect(Clone)"));
        Assert.False(change.collider2D.enabled);
        Assert.Equal(2, change.GetComponent<UseImageControl>().id);
        Assert.True(change.source.isPlaying);
        // With obHelp removed and checkHelp cleared, a second click on next still hands on the
        // hint, so this step works without a hint hand.
        next.obHelp = null;
        next.obNext.GetComponent<ItemController>().checkHelp = false;
        Engine.Click(next.gameObject);
        Assert.True(Hinted(next));
        // change.obNext stays hidden through 4.875 s and appears at exactly 5 s, when change's
        // sound has stopped. 1.5 s later Tray, moved to (5, 5, 0) here, is back at the origin.
        events.transform.position = new Vector3(5f, 5f, 0f);
        Run(4.875f);
        Assert.False(change.obNext.activeSelf);
        Engine.Frame(0.125f);
        Assert.True(change.obNext.activeSelf);
        Assert.False(change.source.isPlaying);
        Run(1.5f);
        Assert.Equal(Vector3.zero, events.transform.position);

        // SendMessage with DontRequireReceiver raises no error when no method matches, so only the
        // asserts below show that each event was handled. checkHelp is cleared so the later hint
        // checks reflect only these events.
        events.obAction = new[] { Make("Bubble") };
        events.obAction[0].SetActive(false);
        events.obNext = next.obNext;
        next.obNext.GetComponent<ItemController>().checkHelp = false;
        foreach (string animationEvent in new[] { "ShowObAction", "DeactiveBox", "ActiveDrap" })
        {
            events.gameObject.SendMessage(animationEvent, SendMessageOptions.DontRequireReceiver);
        }
        // ShowObAction shows Bubble and DeactiveBox disables the collider. ActiveDrap makes Tray
        // follow the pointer to x = 5, with its animator state at 0 after the next frame.
        Assert.True(events.obAction[0].activeSelf);
        Assert.False(events.collider2D.enabled);
        Engine.Frame(0.125f);
        Assert.Equal(0, AnimatorState(events));
        Assert.Equal(5f, events.transform.position.x, 3);
        // EndDrap with statusDrap false returns Tray to the origin within 1.5 s without handing on
        // the hint. EndDrap2 does the same from (5, 5, 0) but does hand it on, and DeactiveOb
        // deactivates the object.
        events.statusDrap = false;
        events.gameObject.SendMessage("EndDrap", SendMessageOptions.DontRequireReceiver);
        Run(1.5f);
        Assert.Equal(Vector3.zero, events.transform.position);
        Assert.False(Hinted(events));
        events.transform.position = new Vector3(5f, 5f, 0f);
        events.gameObject.SendMessage("EndDrap2", SendMessageOptions.DontRequireReceiver);
        Run(1.5f);
        Assert.Equal(Vector3.zero, events.transform.position);
        Assert.True(Hinted(events));
        events.gameObject.SendMessage("DeactiveOb", SendMessageOptions.DontRequireReceiver);
        Assert.False(events.gameObject.activeSelf);
    }

    [Fact]
    public void ActionControllerHintsRunsClicksAndDragsAway()
    {
        GameObject hand = Make("Hand");
        hand.SetActive(false);
        ActionController pointed = Make<ActionController>("Pointed");
        pointed.gameObject.AddComponent<Animator>();
        pointed.startHelp = true;
        pointed.drap = true;
        pointed.end = new Vector3(4f, 0f, 0f);
        pointed.playSound = true;
        pointed.source = Sound(pointed);
        pointed.value = 2;
        pointed.obHelp = hand;
        pointed.collider2D.enabled = false;
        ActionController next = Make<ActionController>("Next");
        next.curentState = ActionController.State.NextHelp;
        next.obNext = Make<ItemController>("Hint").gameObject;
        ActionController keo = Make<ActionController>("Keo");
        keo.currenHelp = ActionController.TypeHelp.Keo;
        keo.obHelp = Make("Keo's hand");
        keo.checkTag = "Spot";
        // After 0.75 s, startHelp has enabled the collider and sound, and the hand is strictly
        // between x = 0 and the end x of 4.
        Run(0.75f);
        Assert.True(pointed.collider2D.enabled);
        Assert.True(pointed.source.isPlaying);
        Assert.InRange(hand.transform.position.x, 0.1f, 3.9f);
        // A click hides the hand and sets the animator state to the value of 2; a NextHelp click
        // sets checkHelp on obNext.
        Engine.Click(pointed.gameObject);
        Assert.False(hand.activeSelf);
        Assert.Equal(2, AnimatorState(pointed));
        Engine.Click(next.gameObject);
        Assert.True(next.obNext.GetComponent<ItemController>().checkHelp);

        Engine.Mouse(keo.gameObject, "OnMouseDown");
        Engine.Frame(0.125f);
        Assert.Equal(5f, keo.transform.position.x, 3);
        GameObject spot = Spot();
        // A Keo drop deactivates the spot it lands on, and on release this tool goes back to the
        // origin instead of staying there.
        Engine.Trigger(keo.gameObject, spot);
        Assert.False(spot.activeSelf);
        Engine.Mouse(keo.gameObject, "OnMouseUp");
        Assert.Equal(Vector3.zero, keo.transform.position);
    }

    /// <summary>
    /// Builds an ActionControl named after messTrigger with an animator, a hint hand, an
    /// ItemController as obNext and a sound. It also sets value 3, checkTag "Spot" and the shared
    /// posAction.
    /// </summary>
    private static ActionControl Tool(string messTrigger, Help help = Help.Keo3, GameObject parent = null)
    {
        ActionControl tool = Make<ActionControl>(messTrigger, parent);
        tool.gameObject.AddComponent<Animator>();
        tool.currenHelp = help;
        tool.checkTag = "Spot";
        tool.messTrigger = messTrigger;
        tool.value = 3;
        tool.posAction = posAction;
        tool.obHelp = Make("Hand of " + messTrigger);
        tool.obNext = Make<ItemController>("Next of " + messTrigger).gameObject;
        tool.source = Sound(tool);
        return tool;
    }

    /// <summary>
    /// Reads only checkHelp on the next-hint object, not whether that object is active.
    /// </summary>
    private static bool Hinted(ActionControl tool)
    {
        return tool.obNext.GetComponent<ItemController>().checkHelp;
    }

    /// <summary>
    /// A spot to treat, with four images and a mark.
    /// </summary>
    private static GameObject Spot()
    {
        // Every call makes a new Spot-tagged object at the same (-1, 1, 0), so a test that needs a
        // fresh spot just calls this again.
        GameObject spot = Make("Spot");
        spot.tag = "Spot";
        spot.transform.position = new Vector3(-1f, 1f, 0f);
        Images(spot, 4);
        Make("Mark", spot);
        return spot;
    }
}
