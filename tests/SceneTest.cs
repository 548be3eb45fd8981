using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene and cleared settings, builds the few objects its job needs
/// as the scene would hold them, and plays the engine's part through Engine.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Engine.NewScene();
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// An object with a collider, so that it gets clicks and drops.
    /// </summary>
    protected static GameObject Make(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent == null ? null : parent.transform;
        go.AddComponent<Collider2D>();
        return go;
    }

    protected static T Make<T>(string name, GameObject parent = null) where T : MonoBehaviour, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Gives the object count blank images to show.
    /// </summary>
    protected static UseImageControl Images(GameObject go, int count)
    {
        go.AddComponent<SpriteRenderer>();
        UseImageControl images = go.AddComponent<UseImageControl>();
        images.images = Enumerable.Range(0, count)
            .Select(i => Sprite.Create(new Texture2D(1, 1, TextureFormat.ARGB32, false), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)))
            .ToArray();
        return images;
    }

    protected static AudioSource Sound(Component owner)
    {
        return owner.gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// A character with its animator and its four sounds.
    /// </summary>
    protected static CharacterController Character(string name)
    {
        CharacterController character = Make<CharacterController>(name);
        character.gameObject.AddComponent<Animator>();
        character.khoc = Sound(character);
        character.cuoi = Sound(character);
        character.an = Sound(character);
        character.uong = Sound(character);
        return character;
    }

    /// <summary>
    /// A plate on a tray that moves back to where it started when told MoveToBegin.
    /// </summary>
    protected static GameObject Plate()
    {
        return Make("Plate", Make<ItemController>("Tray").gameObject);
    }

    protected static void Run(float seconds, float dt = 0.125f)
    {
        for (float t = 0f; t < seconds - 0.001f; t += dt)
        {
            Engine.Frame(dt);
        }
    }

    protected static int AnimatorState(Component owner)
    {
        return owner.GetComponent<Animator>().GetInteger("state");
    }
}
