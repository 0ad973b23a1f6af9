// The scenes in build order, each built in code with the fewest objects that let its scripts run.
// Art is a blank placeholder: a named Sprite, AudioClip, Texture or Material with nothing in it.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static void Register()
    {
        EngineHost.AddScene("Loading", Loading);
        EngineHost.AddScene("MainMenu", MainMenu);
        EngineHost.AddScene("Game", Game);
        EngineHost.AddScene("Menu", MainMenu);
    }

    static void Loading()
    {
        Obj("GBNHZinit").AddComponent<GBNHZinit>();
        Obj("Loader").AddComponent<tgFakeLoading>().fakeLoadingTime = 2;
        var anim = Obj("LoadingText");
        anim.AddComponent<Text>();
        anim.AddComponent<LoadingAnim>().texts = new[] { "Loading", "Loading.", "Loading..", "Loading..." };
    }

    /// <summary>A new object under parent (or at the root) at the local position.</summary>
    public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>A child object holding one component of type T.</summary>
    internal static T Add<T>(GameObject parent, string name) where T : Component => Obj(name, parent).AddComponent<T>();

    /// <summary>A child object with a Text showing text.</summary>
    internal static Text Label(GameObject parent, string name, string text = "")
    {
        var t = Add<Text>(parent, name);
        t.text = text;
        return t;
    }

    /// <summary>A "Title" text in each popup or screen, showing its name, so that the screen tells which is open.</summary>
    internal static void Titles(params GameObject[] popups)
    {
        foreach (var popup in popups) Label(popup, "Title", popup.name);
    }

    /// <summary>The object, made inactive.</summary>
    public static GameObject Off(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>A child trigger of the radius at the local position.</summary>
    internal static GameObject Trigger(GameObject parent, string name, float radius, float x, float y, float z, string tag = "Untagged")
    {
        var go = Obj(name, parent, x, y, z);
        go.tag = tag;
        go.AddComponent<Collider>().radius = radius;
        return go;
    }
}
