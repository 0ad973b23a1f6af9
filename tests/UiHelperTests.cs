// The UI helpers, each in a small scene of its own making.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Builds a scene named Helpers that wires the UI helpers to small marker objects. The constructor
/// registers it so each test can load it by name. The tests then drive the helpers with scripted
/// clicks, key presses and waits, and check what is shown, where it sits and how full the bar is.
/// Screen width is set back to 1280 in a finally block, so a failed assert cannot leave the narrow
/// width behind for later tests.
/// </summary>
public class UiHelperTests : Play
{
    static void Helpers()
    {
        var magazine = Scenes.Off(Scenes.Obj("Magazine"));
        Scenes.Obj("ShopSwitch").AddComponent<ShowHideMag>().mag = magazine;
        var showHide = Scenes.Obj("ShowHide").AddComponent<ShowHide>();
        // The null first slot puts a gap in the menu list beside the magazine.
        showHide.menu = new[] { null, magazine };
        showHide.btns = new[] { Scenes.Obj("ShopCloseButton") };
        var choise = Scenes.Obj("Choise").AddComponent<ChoiseActivator>();
        choise.toActive = Scenes.Off(Scenes.Obj("Chosen"));
        choise.toDeactive = Scenes.Obj("Offered");
        // Banner starts off, yet the test expects it shown after loading; CheatPanel starts on and
        // is expected hidden.
        Scenes.Obj("Ads").AddComponent<AdsActivator>().ads = new[] { Scenes.Off(Scenes.Obj("Banner")), null };
        Scenes.Obj("Cheats").AddComponent<CheatActivator>().cheats = new[] { null, Scenes.Obj("CheatPanel") };
        var resized = Scenes.Obj("Resized");
        // The test expects x 4 at width 1280 and x 3 at width 960, which fits this 3 scaled by the
        // width over 960.
        resized.transform.position = new Vector3(3, 1, 0);
        Scenes.Obj("Resizer").AddComponent<Resizer>().btn = new[] { resized };
        var bar = Scenes.Obj("Bar");
        bar.AddComponent<Image>();
        bar.AddComponent<tgBar>();
    }

    public UiHelperTests() => EngineHost.AddScene("Helpers", Helpers);

    [Fact]
    public void HelpersShowAndHideTheirObjects()
    {
        Load("Helpers");
        Assert.True(Shown("Banner"));
        Assert.False(Shown("CheatPanel"));
        Do("wait 0.02");
        Assert.False(Shown("ShopCloseButton"));
        Do("click ShopSwitch Mag true", "wait 0.02");
        Assert.True(Shown("Magazine") && Shown("ShopCloseButton"));
        Do("click ShopSwitch Mag false", "wait 0.02");
        Assert.False(Shown("ShopCloseButton"));
        Do("click Choise ActivateChoises");
        Assert.True(Shown("Chosen") && !Shown("Offered"));
    }

    [Fact]
    public void ResizerScalesToTheScreenAspectOnceAndBarStaysWithinItsRange()
    {
        Load("Helpers");
        try
        {
            Assert.Equal(4, Find("Resized").transform.position.x, 4);
            Do("key U");
            Assert.Equal(4, Find("Resized").transform.position.x, 4);
            Screen.width = 960;
            Do("key U");
            Assert.Equal(3, Find("Resized").transform.position.x, 4);
        }
        finally { Screen.width = 1280; }
        var fill = Find("Bar").GetComponent<Image>();
        // Values map 0 to 100 onto a fill of 0 to 1: 50 gives 0.5, adding 80 would reach 130 and
        // is held at 1, and -5 is held at 0.
        Do("click Bar Set 50");
        Assert.Equal(0.5f, fill.fillAmount);
        Do("click Bar Add 80");
        Assert.Equal(1, fill.fillAmount);
        Do("click Bar Set -5");
        Assert.Equal(0, fill.fillAmount);
    }

    [Fact]
    public void SceneSwaperGoesToTheNextSceneAndFromTheLastToTheFirst()
    {
        EngineHost.AddScene("SwapFirst", () => Scenes.Obj("Swaper").AddComponent<SceneSwaper>());
        EngineHost.AddScene("SwapLast", () => Scenes.Obj("Swaper").AddComponent<SceneSwaper>());
        Load("SwapFirst");
        Do("click Swaper NextScene");
        Assert.Equal("SwapLast", Application.loadedLevelName);
        Do("click Swaper NextScene");
        Assert.Equal("Loading", Application.loadedLevelName);
    }
}
