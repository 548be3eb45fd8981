/*
 * Tests ItemController click steps, timed waits and servings, plus CharacterController reactions.
 * Objects are built with Item and Objects and driven by clicks, SendMessage calls and timed Run or
 * Engine.Frame steps. Item gives every controller a hidden ItemController as nextHelp, and Hinted
 * counts a hint as handed on only when that object is active and has checkHelp set. The servings
 * test shares one hint and one tray between two items and follows the character's animator state.
 */
using UnityEngine;
using Xunit;
using State = ItemController.State;

/// <summary>
/// The click-hint steps of a level, the character's reactions and the feeding.
/// </summary>
public class ItemTests : SceneTest
{
    /// <summary>
    /// isStart items hint on their own: the typeHelp item places obHelp relative to itself, and the
    /// multiHelp item grows and plays its sound. A click runs the item's state once, and the
    /// nextState runs only on a click after a later IsHelp.
    /// </summary>
    [Fact]
    public void AStartItemGetsTheHintAndAClickRunsItsStateOnce()
    {
        GameObject hand = Make("Hand");
        hand.transform.position = new Vector3(0f, 0f, -5f);
        ItemController pointed = Item("Pointed", State.RunAnimation);
        pointed.transform.position = new Vector3(1f, 2f, 0f);
        pointed.typeHelp = true;
        pointed.obHelp = hand;
        pointed.helpPos = new Vector3(0.5f, -1f, 3f);
        ItemController pulsing = Item("Pulsing", State.RunAnimation);
        pulsing.multiHelp = true;
        pulsing.nextState = State.NextHelp;
        pulsing.stateAnimation = 2;
        foreach (ItemController item in new[] { pointed, pulsing })
        {
            item.isStart = true;
            item.source = Sound(item);
            item.gameObject.AddComponent<Animator>();
        }
        AudioSource hint = pulsing.source;
        Run(0.25f);
        // Traced: (1 + 0.5, 2 - 1) from pointed's position and helpPos, with the hand keeping its
        // own z of -5 rather than helpPos's 3.
        Assert.Equal(new Vector3(1.5f, 1f, -5f), hand.transform.position);
        Assert.True(pointed.source.isPlaying);
        Assert.True(hint.isPlaying);
        Assert.True(pulsing.transform.localScale.y > 1f);

        // Clicking hides the hand, returns pulsing to scale 1 and sets its animator state to
        // stateAnimation, 2. The next click does not show nextHelp yet.
        Engine.Click(pointed.gameObject);
        Engine.Click(pulsing.gameObject);
        Assert.False(hand.activeSelf);
        Assert.Equal(new Vector3(1f, 1f, 1f), pulsing.transform.localScale);
        Assert.Equal(2, AnimatorState(pulsing));
        Engine.Click(pulsing.gameObject);
        Assert.False(pulsing.nextHelp.activeSelf);

        // IsHelp leaves pulsing's stopped sound silent, but after it a click runs nextState
        // NextHelp and hands on the hint.
        hint.Stop();
        pulsing.gameObject.SendMessage("IsHelp", SendMessageOptions.DontRequireReceiver);
        Assert.False(hint.isPlaying);
        Engine.Click(pulsing.gameObject);
        Assert.True(Hinted(pulsing));

        // With the Sound preference at 1, IsHelp does not play the pointed item's sound.
        PlayerPrefs.SetInt("Sound", 1);
        pointed.source.Stop();
        pointed.gameObject.SendMessage("IsHelp", SendMessageOptions.DontRequireReceiver);
        Assert.False(pointed.source.isPlaying);
    }

    /// <summary>
    /// Each action state gets one click. A fade on the Next item then ends in loading the Loading
    /// scene.
    /// </summary>
    [Fact]
    public void ItemActionsChangeTheSceneAndHandTheHintOn()
    {
        ItemController next = Item("Next", State.NextHelp);
        next.playEffect = true;
        next.effect = Make("Effect");
        GameObject panel = Make("Panel");
        ItemController action = Item("Action", State.RunAction, panel);
        ItemController image = Item("Image", State.ChangePosAndImage);
        Images(image.gameObject, 2);
        image.valueAction = 3;
        ItemController gone = Item("Gone", State.Visiable);
        ItemController create = Item("Create", State.CreateObject);
        create.obAction = new[] { Make("Prop") };
        ItemController fading = Item("Fading", State.Next);
        fading.gameObject.AddComponent<SpriteRenderer>();
        fading.valueAction = 5;
        Engine.Frame(0.125f);
        // NextHelp spawns an Effect copy and RunAction deactivates the item's parent panel.
        // ChangePosAndImage shows images[1] and sets z to valueAction 3, Visiable leaves no active
        // object named Gone, and CreateObject spawns a Prop copy. Next, Action and Gone also hand
        // on their hint.
        foreach (ItemController item in new[] { next, action, image, gone, create })
        {
            Engine.Click(item.gameObject);
        }
        Engine.Frame(0.125f);
        Assert.True(Hinted(next));
        Assert.NotNull(GameObject.Find("Effect(Clone)"));
        Assert.False(panel.activeSelf);
        Assert.True(Hinted(action));
        Assert.Same(image.GetComponent<UseImageControl>().images[1], image.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(3f, image.transform.position.z);
        Assert.Null(GameObject.Find("Gone"));
        Assert.True(Hinted(gone));
        Assert.NotNull(GameObject.Find("Prop(Clone)"));

        // Hidden fades the sprite: alpha is about 0.5 after 1 s and 0 after 2.05 s, and the hint
        // is handed on only at the end.
        fading.gameObject.SendMessage("Hidden", SendMessageOptions.DontRequireReceiver);
        Run(1f, 0.01f);
        Assert.InRange(fading.GetComponent<SpriteRenderer>().color.a, 0.45f, 0.55f);
        Assert.False(Hinted(fading));
        Run(1.05f, 0.01f);
        Assert.Equal(0f, fading.GetComponent<SpriteRenderer>().color.a);
        Assert.True(Hinted(fading));
        // Clicking the faded Next item stores valueAction 5 as the Scene preference and loads the
        // Loading level.
        Engine.Click(fading.gameObject);
        Engine.Frame(0.125f);
        Assert.Equal(5, PlayerPrefs.GetInt("Scene"));
        Assert.Equal("Loading", Application.loadedLevelName);
    }

    /// <summary>
    /// ShowObject shows one more obAction per click, HiddenObject hides its object, and
    /// HiddenAndShow walks its five entries. The last entry is an ItemController that receives the
    /// hint.
    /// </summary>
    [Fact]
    public void ShowAndHideWalkThroughTheirObjectsAndHandOn()
    {
        GameObject[] shown = Objects(2, false);
        ItemController show = Item("Show", State.ShowObject);
        show.nextState = State.ShowObject;
        show.obAction = shown;
        GameObject[] hidden = Objects(1, true);
        ItemController hide = Item("Hide", State.HiddenObject);
        hide.obAction = hidden;
        GameObject[] swapped = Objects(4, false);
        swapped[0].SetActive(true);
        ItemController last = Make<ItemController>("Last");
        ItemController swap = Item("Swap", State.HiddenAndShow);
        swap.nextState = State.HiddenAndShow;
        swap.obAction = new[] { swapped[0], swapped[1], swapped[2], swapped[3], last.gameObject };
        swap.isActiveOrDeActiveTurnHelp = true;
        Engine.Frame(0.125f);
        foreach (ItemController item in new[] { show, swap })
        {
            item.multiHelp = true;
            Engine.Click(item.gameObject);
            item.gameObject.SendMessage("IsHelp", SendMessageOptions.DontRequireReceiver);
        }
        Engine.Click(hide.gameObject);
        Assert.True(shown[0].activeSelf);
        Assert.False(shown[1].activeSelf);
        Assert.False(hidden[0].activeSelf);
        // The expected arrays fit each swap click hiding one entry and showing the next: 0 and 1
        // first, 2 and 3 second, with 1 still shown.
        Assert.Equal(new[] { false, true, false, false }, System.Array.ConvertAll(swapped, o => o.activeSelf));
        // After the first swap, the hint already has checkHelp and swap is marked isEnd; after the
        // second, the final entry gets checkHelp too.
        Assert.True(swap.nextHelp.GetComponent<ItemController>().checkHelp);
        Assert.True(swap.isEnd);
        Engine.Click(show.gameObject);
        Engine.Click(swap.gameObject);
        Assert.True(shown[1].activeSelf);
        Assert.Equal(new[] { false, true, false, true }, System.Array.ConvertAll(swapped, o => o.activeSelf));
        Assert.True(last.checkHelp);
    }

    /// <summary>
    /// checkWaiting shows obAction[0] at 2 s, not yet at 1.875 s but after the next 0.125 s frame.
    /// Over the following second it shows it no more and never shows obAction[1].
    /// </summary>
    [Fact]
    public void AWaitingItemShowsItsObjectOnceWhenTheWaitEnds()
    {
        ItemController waiting = Item("Waiting", State.RunAnimation);
        waiting.checkWaiting = true;
        waiting.isEnd = true;
        waiting.multiHelp = true;
        waiting.stateAnimation = 2;
        waiting.obAction = Objects(2, false);
        Run(1.875f);
        Assert.False(waiting.obAction[0].activeSelf);
        Engine.Frame(0.125f);
        Assert.True(waiting.obAction[0].activeSelf);
        waiting.obAction[0].SetActive(false);
        Run(1f);
        Assert.False(waiting.obAction[0].activeSelf);
        Assert.False(waiting.obAction[1].activeSelf);
    }

    /// <summary>
    /// Clicked servings: MoveEat and MoveDrink carry the item to actionPos, and the shared hand
    /// hides on the first click. isEnd is set equal to drinkFirst, and the final hint's checkHelp
    /// follows it.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ServingsFeedTheCharacterAndTheLastOneHandsOn(bool drinkFirst)
    {
        GameObject plate = Plate();
        Transform tray = plate.transform.parent;
        CharacterController mom = Character("Mom");
        GameObject hand = Make("Hand");
        ItemController cake = Item("Cake", State.MoveEat, plate);
        ItemController milk = Item("Milk", State.MoveDrink, plate);
        cake.obAction = new[] { mom.gameObject, milk.gameObject };
        milk.obAction = new[] { mom.gameObject, cake.gameObject };
        foreach (ItemController food in new[] { cake, milk })
        {
            food.obHelp = hand;
            food.valueHelp = 2;
            food.actionPos = new Vector3(2f, 1f, 0f);
            food.isEnd = drinkFirst;
            food.nextHelp = cake.nextHelp;
            food.source = Sound(food);
        }
        ItemController first = drinkFirst ? milk : cake;
        ItemController last = drinkFirst ? cake : milk;
        Engine.Frame(0.125f);
        // The tray is moved off the origin. It stays at (5, 0, 0) after the first serving and
        // returns only 1 s after the last one.
        tray.position = new Vector3(5f, 0f, 0f);
        Engine.Click(first.gameObject);
        Assert.False(hand.activeSelf);
        Assert.False(last.collider2D.enabled);
        // After 2 s the first item sits at actionPos, and Mom's animator is 4 for the milk or 2
        // for the cake. 3 s later she is back at 0 and the other item's collider is on again, with
        // the milk hidden and the cake still active.
        Run(2f);
        Assert.Equal(new Vector3(2f, 1f, 0f), first.transform.position);
        Assert.Equal(drinkFirst ? 4 : 2, AnimatorState(mom));
        Run(3f);
        Assert.Equal(0, AnimatorState(mom));
        Assert.True(last.collider2D.enabled);
        Assert.Equal(!drinkFirst, first.gameObject.activeSelf);
        Assert.Equal(new Vector3(5f, 0f, 0f), tray.position);

        // The last serving brings countCheck back to 0 and shows the shared nextHelp, whose
        // checkHelp is set only in the drink-first run, where isEnd is true.
        Engine.Click(last.gameObject);
        Run(5f);
        Assert.Equal(0, ItemController.countCheck);
        Assert.Equal(0, AnimatorState(mom));
        Assert.True(last.source.isPlaying);
        Assert.Equal(drinkFirst, last.gameObject.activeSelf);
        Assert.True(last.nextHelp.activeSelf);
        Assert.Equal(drinkFirst, Hinted(last));
        Run(1f);
        Assert.Equal(Vector3.zero, tray.position);
    }

    /// <summary>
    /// Mom starts in Khoc, read as animator state 1 after a frame. Each reaction message sets its
    /// own state: Cuoi 3, An 2, Uong 4, Meu 5, BTMeu 6. Binhthuong returns to 0 and stops the four
    /// sounds, and with the Sound preference at 1, Khoc changes the state but stays silent.
    /// </summary>
    [Fact]
    public void TheCharacterShowsEachReactionAndBinhthuongStopsItsSounds()
    {
        CharacterController mom = Character("Mom");
        mom.curentState = CharacterController.State.Khoc;
        AudioSource[] sounds = { mom.khoc, mom.cuoi, mom.an, mom.uong };
        // A second character with only an Animator is in the scene for the same frame; no
        // assertion reads it.
        Make<CharacterController>("Quiet").gameObject.AddComponent<Animator>();
        Engine.Frame(0.1f);
        Assert.Equal(1, AnimatorState(mom));
        string[] reactions = { "Cuoi", "An", "Uong", "Meu", "BTMeu" };
        int[] states = { 3, 2, 4, 5, 6 };
        for (int i = 0; i < reactions.Length; i++)
        {
            mom.gameObject.SendMessage(reactions[i], SendMessageOptions.DontRequireReceiver);
            Assert.Equal(states[i], AnimatorState(mom));
        }
        // All four of khoc, cuoi, an and uong are expected to be playing after the sequence.
        Assert.All(sounds, s => Assert.True(s.isPlaying));
        mom.gameObject.SendMessage("Binhthuong", SendMessageOptions.DontRequireReceiver);
        Assert.Equal(0, AnimatorState(mom));
        Assert.DoesNotContain(sounds, s => s.isPlaying);
        PlayerPrefs.SetInt("Sound", 1);
        mom.gameObject.SendMessage("Khoc", SendMessageOptions.DontRequireReceiver);
        Assert.Equal(1, AnimatorState(mom));
        Assert.False(mom.khoc.isPlaying);
    }

    /// <summary>
    /// Every item gets its own hidden ItemController as nextHelp, named after the item, so Hinted
    /// stays false until a step both activates it and sets checkHelp.
    /// </summary>
    private static ItemController Item(string name, State state, GameObject parent = null)
    {
        ItemController item = Make<ItemController>(name, parent);
        item.curentState = state;
        item.nextHelp = Make<ItemController>("Hint of " + name).gameObject;
        item.nextHelp.SetActive(false);
        return item;
    }

    /// <summary>
    /// True only when the hint object is active and its checkHelp is set.
    /// </summary>
    private static bool Hinted(ItemController item)
    {
        return item.nextHelp.activeSelf && item.nextHelp.GetComponent<ItemController>().checkHelp;
    }

    /// <summary>
    /// Makes count objects named Object0 onward, each set to the given active state; a count of 0
    /// gives an empty array.
    /// </summary>
    private static GameObject[] Objects(int count, bool active)
    {
        GameObject[] objects = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            objects[i] = Make("Object" + i);
            objects[i].SetActive(active);
        }
        return objects;
    }
}
