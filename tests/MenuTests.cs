// The menu part: the player acts in the example's Loading and MainMenu scenes by typed commands;
// MenuManager, the debug keys and TestAds get small scenes of their own.
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    static int Pref(string key) => PlayerPrefs.GetInt(key);

    /// <summary>
    /// Looked up anew on each use, so it follows the tgGame of whichever scene is loaded.
    /// </summary>
    static tgGame Game => Find("tgGame").GetComponent<tgGame>();

    /// <summary>The addresses opened since the last call.</summary>
    string[] Opened()
    {
        // Keeps only the lines that start with "OpenURL: ", cuts those 9 characters off, and drops
        // a trailing '\r' left by CRLF line ends.
        var urls = output.ToString().Split('\n').Where(l => l.StartsWith("OpenURL: ")).Select(l => l.Substring(9).TrimEnd('\r')).ToArray();
        // Clearing the captured output makes each call return only the addresses opened since the
        // previous call. It also throws away everything else printed so far.
        output.GetStringBuilder().Clear();
        return urls;
    }

    /// <summary>A level of the game with tgGame in debug mode: win and lose popups, stars, sound button.</summary>
    static void DebugLevel()
    {
        // Builds a level scene in code. Debug mode lets key presses end the level (Alpha2 and
        // Alpha0 below), and levelMax is 3.
        var game = Scenes.Obj("tgGame").AddComponent<tgGame>();
        game.isDebugMode = true;
        game.strSceneMainMenu = "MainMenu";
        game.strSceneGame = "Game";
        game.levelMax = 3;
        game.popupWin = Scenes.Off(Scenes.Obj("WinPopup"));
        game.popupLose = Scenes.Off(Scenes.Obj("LosePopup"));
        game.popupPause = Scenes.Off(Scenes.Obj("PausePopup"));
        // Three lit and three unlit stars, index 0 being star one. WinningALevel… checks which of
        // them show after a two-star win.
        game.starsOn = new[] { Scenes.Obj("StarOn1", game.popupWin), Scenes.Obj("StarOn2", game.popupWin), Scenes.Obj("StarOn3", game.popupWin) };
        game.starsOff = new[] { Scenes.Obj("StarOff1", game.popupWin), Scenes.Obj("StarOff2", game.popupWin), Scenes.Obj("StarOff3", game.popupWin) };
        // The sound button's Image and both sprites; SpriteOf reads the sprite's name to tell
        // which one is set.
        game.imgSoundBtn = Scenes.Obj("SoundButton").AddComponent<Image>();
        game.spSoundOn = new Sprite("SoundOn");
        game.spSoundOff = new Sprite("SoundOff");
    }

    /// <summary>MenuManager's locations and levels menu: 3 level buttons, 2 locations of 3 and 2 levels.</summary>
    static void Locations()
    {
        // Builds MenuManager's scene: three panels, the lock and star sprites, three level buttons
        // and two location buttons.
        var menu = Scenes.Obj("MenuManager").AddComponent<MenuManager>();
        menu.MainMenu = Scenes.Obj("MainRect").AddComponent<RectTransform>();
        menu.LocationsMenu = Scenes.Obj("LocationsRect").AddComponent<RectTransform>();
        menu.LevelMenu = Scenes.Obj("LevelsRect").AddComponent<RectTransform>();
        menu.blocked = new Sprite("Blocked");
        menu.unlocked = new Sprite("Unlocked");
        // Indexes 0 to 3 are the star counts and index 4 is the locked picture. LevelMenuShows…
        // expects Stars2, Stars0 and StarsLocked.
        menu.star = new[] { "Stars0", "Stars1", "Stars2", "Stars3", "StarsLocked" }.Select(s => new Sprite(s)).ToArray();
        menu.lvlButtons = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // Each level button carries its own Image for the lock sprite, plus a child Image for
            // the stars and a child Text. SpriteOf reads either Image.
            var button = menu.lvlButtons[i] = Scenes.Obj("LevelButton" + (i + 1), menu.LevelMenu.gameObject);
            button.AddComponent<Image>();
            Scenes.Obj("Image", button).AddComponent<Image>();
            Scenes.Obj("Text", button).AddComponent<Text>();
        }
        menu.locationButtons = new[] { Scenes.Obj("Location1"), Scenes.Obj("Location2") };
        menu.textLoading = Scenes.Off(Scenes.Obj("TextLoading"));
        menu.textLoading.AddComponent<Text>().enabled = false;
        // Location 0 has 3 levels and location 1 has 2, which is why a third button stays blocked
        // in location 1.
        menu.playerInfo = new PlayerData { LevelsMax = new[] { 3, 2 } };
        // Empty scenes, so the level and survival loads have a name to go to, and loadedLevelName
        // can be checked afterwards.
        EngineHost.AddScene("level1", () => { });
        EngineHost.AddScene("game2", () => { });
    }

    /// <summary>
    /// Looks only among the parent's direct children and reads activeSelf, so a hidden ancestor
    /// does not count. A missing child makes FindChild return null, and the call then throws.
    /// </summary>
    static bool Shown(string child, string parent) => Find(parent).transform.FindChild(child).gameObject.activeSelf;

    /// <summary>
    /// With no child given, the button's own Image is read; otherwise the named child's Image is
    /// read.
    /// </summary>
    static string SpriteOf(string button, string child = null) =>
        (child == null ? Find(button) : Find(button).transform.FindChild(child).gameObject).GetComponent<Image>().sprite.name;

    [Fact]
    public void LoadingScreenAnimatesItsTextThenOpensTheMainMenu()
    {
        Load("Loading");
        // 0.6 s in, the text has one dot. At 1.6 s it has three, and by 2.6 s the main menu has
        // been loaded.
        Do("wait 0.6");
        Assert.Equal("Loading.", Text("LoadingText"));
        Do("wait 1");
        Assert.Equal("Loading...", Text("LoadingText"));
        Do("wait 1");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void MenuButtonsOpenAndCloseTheirPopups()
    {
        Load("MainMenu");
        Do("click tgGame btnStart");
        Assert.True(Shown("ShopPopup"));
        Assert.False(Shown("MainMenuPopup"));
        Do("click tgGame ShopNext", "click tgGame btnLocationsOnOff true");
        Assert.False(Shown("ShopPopup"));
        Assert.True(Shown("LocationPopup"));
        // While the location popup is up, time is stopped.
        Assert.Equal(0, Time.timeScale);
        Do("click tgGame LocationBack");
        Assert.True(Shown("ShopPopup"));
        Assert.False(Shown("LocationPopup"));
        Do("click tgGame ShopNext", "click tgGame ShopBack");
        Assert.True(Shown("ShopPopup"));
        Do("click tgGame btnOptionsOnOff true");
        Assert.True(Shown("OptionsPopup"));
        // The screen listing names the popup that is open.
        Assert.Contains("Title: OptionsPopup", Commands.Screen());
        Do("click tgGame btnOptionsOnOff false", "click tgGame btnLevelsOnOff true");
        Assert.False(Shown("OptionsPopup"));
        Assert.True(Shown("LevelsPopup"));
        Do("click tgGame LevelsBack");
        Assert.False(Shown("LevelsPopup"));
        Assert.True(Shown("LocationPopup"));
        Do("click tgGame btnPauseOnOff true");
        Assert.True(Shown("PausePopup"));
        // SetLocation 2 is saved as Line before LocationNext loads the game.
        Do("click tgGame btnPauseOnOff false", "click tgGame SetLocation 2", "click tgGame LocationNext");
        Assert.Equal(2, Pref("Line"));
        Assert.Equal("Game", Application.loadedLevelName);
    }

    [Fact]
    public void SceneButtonsLoadTheGameTheMenuOrQuit()
    {
        // Starts from the Menu scene; btnMainMenu there loads Menu again.
        Load("Menu");
        Do("click tgGame btnMainMenu");
        Assert.Equal("Menu", Application.loadedLevelName);
        Do("click tgGame btnNextLevel");
        // After the first next level, levelCurrent reads 1.
        Assert.Equal(1, Pref("levelCurrent"));
        Assert.Equal("Game", Application.loadedLevelName);
        Load("MainMenu");
        Do("click tgGame btnLevel 3");
        Assert.Equal("Game", Application.loadedLevelName);
        Load("MainMenu");
        // Once btnLevel 3 has been used, a later btnNextLevel leaves levelCurrent reading 3.
        Do("click tgGame btnNextLevel");
        Assert.Equal(3, Pref("levelCurrent"));
        Load("MainMenu");
        Do("click tgGame btnRestart");
        Assert.Equal("Game", Application.loadedLevelName);
        Load("MainMenu");
        Do("click tgGame btnQuit");
        // Quitting only sets the host's flag, so the tests keep running.
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void ShopNextFallsBackToTheLastOwnedTrainAndWagon()
    {
        // store3 owns train 3, and its saved Svalue33 of 4 later shows up as that train's wagon
        // count.
        PlayerPrefs.SetInt("store3", 1);
        PlayerPrefs.SetFloat("Svalue33", 4);
        Load("MainMenu");
        // Three Next clicks reach train 3, and ShopNext takes it because it is owned.
        Do("click tgGame btnStart", "click TrainSelect Next", "click TrainSelect Next", "click TrainSelect Next", "click tgGame ShopNext");
        Assert.Equal(3, Global.TrainSelect);
        Do("click tgGame ShopBack", "click TrainSelect Next", "click TrainSelect Next");
        // An unowned train is showing, and after the switch to the wagon market and a 0.5 s wait,
        // an unowned wagon too. ShopNext then falls back to train 3 and wagon 0.
        Do("click TrainSelect ChangeModeBuy false", "wait 0.5", "click TrainSelect Next", "click tgGame ShopNext");
        Assert.Equal(3, Global.TrainSelect);
        Assert.Equal(0, Global.VagonSelect);
        Assert.Equal(4, Global.train[3].vagoncount);
    }

    [Fact]
    public void SoundFollowsTheSliderInTheMenuAndTheButtonInALevel()
    {
        Load("MainMenu");
        // One toggle saves sound as 0; a frame runs before the pref is read.
        Do("click tgGame btnSoundOnOff", "wait 0.02");
        Assert.Equal(0, Pref("sound"));
        // The second toggle is followed by moving the slider to 0, which gives volume 0, pref 0
        // and the off sprite.
        Do("click tgGame btnSoundOnOff", "click tgGame btnOptionsOnOff true", "slide SoundSlider 0");
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(0, Pref("sound"));
        Assert.Equal("SoundOff", SpriteOf("SoundButton"));
        Do("slide SoundSlider 0.5", "wait 0.02");
        // The volume follows the slider exactly, while the pref is only 1 for on.
        Assert.Equal(0.5f, AudioListener.volume);
        Assert.Equal(1, Pref("sound"));
        Assert.Equal("SoundOn", SpriteOf("SoundButton"));
        // Registered now and loaded later, after the menu checks.
        EngineHost.AddScene("DebugLevel", DebugLevel);
        Load("DebugLevel");
        Do("click tgGame btnSoundOnOff");
        // In the debug level the button switches the volume between 0 and 1 and sets the matching
        // sprite; btnSoundSet 0 saves the pref as off.
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("SoundOff", SpriteOf("SoundButton"));
        Do("click tgGame btnSoundOnOff");
        Assert.Equal(1, AudioListener.volume);
        Do("click tgGame btnSoundSet 0");
        Assert.Equal(0, Pref("sound"));
    }

    /// <summary>Runs the built example in the folder with the typed commands; its output.</summary>
    static string RunExample(string folder, params string[] commands)
    {
        // Runs the example as a separate dotnet process from the test's output folder, in the
        // given working folder. Files the example keeps relative to that folder therefore carry
        // over between runs given the same folder.
        var start = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Example.dll"))
            { WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true };
        using var run = Process.Start(start);
        // All commands are sent at once, one per line. The last should be quit, because the output
        // is read to its end, which needs the process to exit.
        run.StandardInput.Write(string.Join("\n", commands) + "\n");
        // Reading all the output before WaitForExit keeps the child from blocking on a full output
        // pipe.
        string printed = run.StandardOutput.ReadToEnd();
        run.WaitForExit();
        return printed;
    }

    [Fact]
    public void MoneyBoughtLinesAndSoundOffAreThereAtTheNextStart()
    {
        // A fresh temporary folder, so the first run starts with nothing saved.
        var folder = Directory.CreateTempSubdirectory().FullName;
        RunExample(folder, "wait 3", "click tgGame btnStart", "click TrainSelect CheatMoney", "click TrainSelect CheatMoney", "click TrainSelect CheatMoney",
            "click TrainSelect CheatMoney", "click tgGame LocationBuy 0", "click tgGame btnOptionsOnOff true", "slide SoundSlider 0", "quit");
        var next = RunExample(folder, "wait 3", "click tgGame btnOptionsOnOff true", "click tgGame btnLocationsOnOff true", "screen", "quit");
        Assert.Contains("ScoreText: 15000", next);
        Assert.Contains("SoundSlider: 0", next);
        // Only the line left unbought is disabled, and the sound slider is still at 0 from the
        // first run.
        Assert.DoesNotContain("FilyovskayaLineButton: disabled", next);
        Assert.Contains("KalininskayLineButton: disabled", next);
    }

    [Fact]
    public void WinningALevelSavesItsStarsAndUnlocksTheNext()
    {
        EngineHost.AddScene("DebugLevel", DebugLevel);
        Load("MainMenu");
        // LoadLevelButtons fills in the level texts. Only level 1 is open, so level 2's text is
        // empty.
        Do("click tgGame btnLevelsOnOff true", "click tgGame LoadLevelButtons");
        Assert.Equal("1", Text("Level1Text"));
        Assert.Equal("", Text("Level2Text"));
        // A locked level's button does nothing, while the open level's button loads Game.
        Do("click Level2 LoadLevel");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Do("click Level1 LoadLevel");
        Assert.Equal("Game", Application.loadedLevelName);
        Load("DebugLevel");
        // Alpha2 ends the level as a two-star win: stars 1 and 2 lit, star 3 unlit. Level 1 gets 2
        // stars and level 2 opens.
        Do("key Alpha2");
        Assert.True(Shown("WinPopup"));
        Assert.True(Shown("StarOn2") && Shown("StarOff3"));
        Assert.False(Shown("StarOn3") || Shown("StarOff2"));
        Assert.Equal(2, Pref("levelStars1"));
        Assert.Equal(2, Pref("levelOpened"));
        // The pause popup is closed before Alpha0, which brings up the lose popup.
        Do("click tgGame btnPauseOnOff false", "key Alpha0");
        Assert.True(Shown("LosePopup"));
        // Back in the menu the saved opening shows: level 2 is numbered and level 3 is still
        // empty.
        Do("click tgGame btnMainMenu", "click tgGame btnLevelsOnOff true", "click tgGame LoadLevelButtons");
        Assert.Equal("2", Text("Level2Text"));
        Assert.Equal("", Text("Level3Text"));
    }

    [Fact]
    public void StarsFollowTheLevelScoreAndOnlyTheLastOpenedLevelOpensAnother()
    {
        Load("MainMenu");
        var game = Game;
        (int score, int stars, int opened)[] wins = { (199, 1, 2), (200, 2, 2), (300, 3, 2) };
        foreach (var (score, stars, opened) in wins)
        {
            game.scoresOnCurrentLevel = score;
            // Set anew before each Win, so every win counts for level 1.
            PlayerPrefs.SetInt("levelCurrent", 1);
            Do("click tgGame Win");
            Assert.Equal(stars, Pref("levelStars1"));
            Assert.Equal(opened, Pref("levelOpened"));
        }
        // The saved scores add up every win's score: 199 + 200 + 300 = 699.
        Assert.Equal(699, Pref("scores"));
        PlayerPrefs.SetInt("levelCurrent", 2);
        // Asked for 0 stars, level 2 still records 1. Asked for 9, level 3 records 3.
        Do("click tgGame WinWithStars 0");
        Assert.Equal(1, Pref("levelStars2"));
        PlayerPrefs.SetInt("levelCurrent", 3);
        PlayerPrefs.SetInt("levelOpened", 3);
        Do("click tgGame WinWithStars 9");
        Assert.Equal(3, Pref("levelStars3"));
        // With level 3 both current and opened, levelOpened stays at 3.
        Assert.Equal(3, Pref("levelOpened"));
    }

    [Fact]
    public void LinesAreBoughtForTheirPriceAndStayUnlocked()
    {
        PlayerPrefs.SetInt("Score", 19999);
        Load("MainMenu");
        Do("click tgGame btnStart", "click tgGame ShopNext", "click tgGame btnLocationsOnOff true", "click tgGame LocationBuy 0");
        Assert.Equal(14999, Pref("Score"));
        Assert.Equal("14999", Text("ScoreText"));
        Assert.False(Shown("Locked", "FilyovskayaLineButton") || Shown("ButtonBuy", "FilyovskayaLineButton"));
        Assert.True(Find("FilyovskayaLineButton").GetComponent<Button>().interactable);
        Do("click tgGame LocationBuy 1");
        Assert.Equal(0, Pref("Kalininskaya"));
        Do("click TrainSelect CheatMoney", "click tgGame LocationBuy 1");
        Assert.Equal(4999, Pref("Score"));
        Load("MainMenu");
        Do("click tgGame btnLocationsOnOff true");
        // After a reload both lines are still unlocked, so the purchases are saved.
        Assert.False(Shown("Locked", "FilyovskayaLineButton") || Shown("Locked", "KalininskayLineButton"));
        Assert.True(Find("KalininskayLineButton").GetComponent<Button>().interactable);
    }

    [Fact]
    public void ShopBuysTrainsWagonsAndUpgrades()
    {
        Load("MainMenu");
        Do("click tgGame btnStart");
        Assert.Equal("Chaplain", Text("TrainNameText"));
        Assert.Equal("Play", Text("PlayText"));
        // The first train has no earlier one, so the previous button is hidden.
        Assert.False(Shown("PrevButton"));
        Do("click TrainSelect CheatMoney", "click TrainSelect Next");
        Assert.Equal("Dust Devil", Text("TrainNameText"));
        Assert.Equal("3000", Text("TrainCostText"));
        Assert.True(Shown("BuyButton") && !Shown("PlayButton"));
        Do("click TrainSelect BuyShip");
        // Train 1 costs 3000, and 5000 from CheatMoney less 3000 leaves 2000.
        Assert.Equal("2000", Text("ScoreText"));
        Assert.Equal(1, Pref("store1"));
        Assert.True(Shown("PlayButton") && !Shown("BuyButton"));
        Do("click TrainSelect buyUP 1");
        // Upgrade 1 costs 150 at its first level (2000 to 1850) and lifts train 1's engine stat to
        // 1.
        Assert.Equal(1850, Pref("Score"));
        Assert.Equal(1, Find("EngineSlider").GetComponent<Slider>().value);
        Assert.Equal(1, Global.train[1].engine);
        Do("click TrainSelect Prev");
        Assert.Equal(0, Global.TrainSelect);
        // Switches to the wagon market; the first Next shows wagon 1.
        Do("click TrainSelect ChangeModeBuy false", "wait 0.5", "click TrainSelect Next");
        Assert.True(Shown("VagonMarket") && !Shown("TrainMarket"));
        Assert.Equal("Pendolino", Text("TrainNameText"));
        Do("click TrainSelect BuyShip");
        // That wagon costs 1000: 1850 falls to 850.
        Assert.Equal(850, Pref("Score"));
        Assert.Equal(1, Pref("storeV1"));
        Do("click TrainSelect CheatReset");
        Assert.False(PlayerPrefs.HasKey("Score"));
        // CheatReset removes the saved score and reloads the Loading scene.
        Assert.Equal("Loading", Application.loadedLevelName);
    }

    [Fact]
    public void UpgradesCostMoreEachLevelAndStopAtTheTop()
    {
        PlayerPrefs.SetInt("Score", 3000);
        Load("MainMenu");
        Do("click tgGame btnStart");
        // Each pass records the shown price before buying, so the array holds the prices paid for
        // levels 1 to 5.
        var costs = new string[5];
        for (int i = 0; i < 5; i++)
        {
            costs[i] = Text("SpeedCost");
            Do("click TrainSelect buyUP 0");
        }
        Assert.Equal(new[] { "100", "126", "173", "252", "382" }, costs);
        // The amount spent is 100 + 126 + 173 + 252 + 382 = 1033.
        Assert.Equal(3000 - 1033, Pref("Score"));
        // At level 5 the speed upgrade button hides.
        Assert.False(Shown("SpeedUpButton"));
        Assert.Equal(5, Global.train[0].speed);
        Assert.Single(Object.FindObjectsOfType<TrainList>());
        // The wagon upgrade raises the wagon count to 3 and adds a second TrainList; the next
        // wagon upgrade is priced at 1260.
        Do("click TrainSelect buyUP 3");
        Assert.Equal(3, Global.train[0].vagoncount);
        Assert.Equal(2, Object.FindObjectsOfType<TrainList>().Length);
        Assert.Equal("1260", Text("WagonsCost"));
    }

    [Fact]
    public void PlayShowsOnlyForAnOwnedTrainAndWagon()
    {
        PlayerPrefs.SetInt("store2", 1);
        Load("MainMenu");
        Do("click tgGame btnStart", "click TrainSelect Next");
        // Train 1 is not owned, so it shows Buy and no speed upgrade, while the owned train 2
        // shows Play and the upgrade.
        Assert.True(Shown("BuyButton") && !Shown("PlayButton"));
        Assert.False(Shown("SpeedUpButton"));
        Do("click TrainSelect Next");
        Assert.True(Shown("PlayButton") && Shown("SpeedUpButton"));
        // No score is saved in this test, so buying the wagon fails: storeV1 stays 0 and Buy stays
        // up.
        Do("click TrainSelect ChangeModeBuy false", "wait 0.5", "click TrainSelect Next", "click TrainSelect BuyShip");
        Assert.Equal(0, Pref("storeV1"));
        Assert.True(Shown("BuyButton"));
        // PlayText is read straight from the market component.
        Assert.Equal("Purchased", Game.Market.PlayText.text);
    }

    [Fact]
    public void WagonCapacityUpgradeRaisesTheSavedLevel()
    {
        PlayerPrefs.SetInt("Score", 1000);
        Load("MainMenu");
        Do("click tgGame btnStart");
        Assert.Equal("15", Text("WagonCellCapacity"));
        Assert.Equal("250", Text("WagonCellCost"));
        Do("click WagonCell OnClick");
        Assert.Equal(1, Pref("Trainlist00"));
        // The first capacity level takes the wagon from 15 to 18 for 250, and the next level costs
        // 500; the score goes 1000 - 250 = 750.
        Assert.Equal("18", Text("WagonCellCapacity"));
        Assert.Equal("500", Text("WagonCellCost"));
        Assert.Equal("750", Text("ScoreText"));
    }

    [Fact]
    public void WagonCapacityChargesTheShownPriceUpToLevelFive()
    {
        PlayerPrefs.SetInt("Score", 8750);
        Load("MainMenu");
        Do("click tgGame btnStart", "click tgGame ShopNext", "click tgGame btnLocationsOnOff true", "click tgGame LocationBuy 0", "click tgGame LocationBack");
        for (int i = 0; i < 6; i++) Do("click WagonCell OnClick");
        // The sixth click, at level 5, charges nothing, so the score ends at exactly 0.
        Assert.Equal(0, Pref("Score"));
        Assert.Equal(5, Pref("Trainlist00"));
        Load("MainMenu");
        Do("click tgGame btnStart");
        // Capacity at level 5 is 15 + 5 × 3 = 30, and the buy button is gone.
        Assert.Equal("30", Text("WagonCellCapacity"));
        Assert.False(Shown("WagonCellBuy"));
    }

    [Fact]
    public void EnginePanelBuysTenPercent()
    {
        PlayerPrefs.SetInt("Score", 300);
        Load("MainMenu");
        Do("click tgGame btnStart");
        Assert.Equal("$300", Text("TextScore"));
        Do("click EnginePanel Buy");
        Assert.Equal(10, Pref("TrainEngine"));
        // 10% of engine costs 100, so $300 becomes $200.
        Assert.Equal("$200", Text("TextScore"));
        // The indicator is scaled to 10/100 = 0.1, and the buy button stays fully opaque.
        Assert.Equal(0.1f, Find("EngineIndicator").transform.localScale.x);
        Assert.Equal(1, Find("EngineBuyButton").GetComponent<Image>().color.a);
    }

    [Fact]
    public void BrakesCostTwiceTheEngineAndBothStopAtFull()
    {
        PlayerPrefs.SetInt("Score", 350);
        PlayerPrefs.SetInt("TrainEngine", 90);
        PlayerPrefs.SetInt("TrainBrakes", 80);
        Load("MainMenu");
        Do("click tgGame btnStart", "click BrakesPanel Buy", "click BrakesPanel Buy");
        // Brakes cost 200 for 10%. The first click takes them from 80 to 90 (350 to 150); the
        // second would cost 200, more than 150, so it does nothing.
        Assert.Equal(90, Pref("TrainBrakes"));
        Assert.Equal(150, Pref("Score"));
        Do("click EnginePanel Buy", "click EnginePanel Buy");
        Assert.Equal(100, Pref("TrainEngine"));
        // The engine's 10% costs 100, so 90 becomes 100 and 150 becomes 50. A second click at full
        // changes nothing, and the button is dimmed to 0.333.
        Assert.Equal(50, Pref("Score"));
        Assert.Equal(0.333f, Find("EngineBuyButton").GetComponent<Image>().color.a);
    }

    [Fact]
    public void LevelMenuShowsStarsAndLoadsOnlyOpenedLevels()
    {
        // levels set to 1 makes the menu open on the level panel, where it is cleared back to 0.
        PlayerPrefs.SetInt("levels", 1);
        // Location 0 has level 1 ended, with 2 stars saved for it.
        PlayerPrefs.SetInt("LevelEnded0", 1);
        PlayerPrefs.SetInt("lvl0_1", 2);
        EngineHost.AddScene("Locations", Locations);
        Load("Locations");
        Assert.True(Shown("LevelsRect") && !Shown("MainRect") && !Shown("LocationsRect"));
        Assert.Equal(0, Pref("levels"));
        // Level 1 shows 2 stars, level 2 is open but unplayed, and level 3 is locked.
        Assert.Equal(new[] { "Stars2", "Stars0", "StarsLocked" }, new[] { 1, 2, 3 }.Select(i => SpriteOf("LevelButton" + i, "Image")));
        Assert.Equal("Blocked", SpriteOf("LevelButton3"));
        // A blocked level does not load.
        Do("click MenuManager LoadLevel 3");
        Assert.Equal("Locations", Application.loadedLevelName);
        Do("click MenuManager OpenGameURL https://example.org/more", "click MenuManager SetGameMode 1", "click MenuManager LoadLevel 2");
        Assert.Equal(new[] { "https://example.org/more" }, Opened());
        Assert.Equal("level1", Application.loadedLevelName);
        Assert.Equal(2, Pref("LevelCurrent0"));
        // The chosen level 2 is saved as LevelCurrent0 and the game mode as GAMEMODE, and the
        // "level1" scene is loaded.
        Assert.Equal(1, Pref("GAMEMODE"));
    }

    [Fact]
    public void EachLocationHasItsOwnLevelLimitAndSurvival()
    {
        // Location 1 has 5 levels ended, more than its 2 levels, and 3 stars on level 1.
        PlayerPrefs.SetInt("LevelEnded1", 5);
        PlayerPrefs.SetInt("lvl1_1", 3);
        EngineHost.AddScene("Locations", Locations);
        Load("Locations");
        Do("click MenuManager SelectLocation 1");
        Assert.Equal("Stars3", SpriteOf("LevelButton1", "Image"));
        // Only 2 buttons unlock, since location 1 has 2 levels.
        Assert.Equal(new[] { "Unlocked", "Unlocked", "Blocked" }, new[] { 1, 2, 3 }.Select(i => SpriteOf("LevelButton" + i)));
        Do("click MenuManager LoadLevel 3");
        Assert.Equal("Locations", Application.loadedLevelName);
        Do("click MenuManager LoadSurvival");
        Assert.Equal("game2", Application.loadedLevelName);
        Assert.Equal(10, Pref("LevelCurrent1"));
        Assert.Equal(1, Pref("Location"));
        // Survival loads game2, saves LevelCurrent1 as 10 and Location as 1, and leaves
        // LevelEnded1 at 5.
        Assert.Equal(5, Pref("LevelEnded1"));
    }

    [Fact]
    public void RatingLightsStarsOpensMailOrStoreAndResetsWhenHidden()
    {
        Load("MainMenu");
        Do("click RatePanel RateAsButton 3");
        // Rating 3 lights stars 1 to 3 and leaves stars 4 and 5 unlit.
        Assert.True(Shown("RateStarOn3") && Shown("RateStarOff4"));
        Assert.False(Shown("RateStarOn4") || Shown("RateStarOff3"));
        Do("click RatePanel RateAsButton 5");
        // Both addresses come out together: rating 3 opened a mail form with 3 in its body, and
        // rating 5 opened the store page.
        Assert.Equal(new[] { "mailto:contact@studio03.example?subject=Game&body=I rate this game at 3", "market://details?id=com.DefaultCompany.Game" }, Opened());
        Do("click tgGame btnOptionsOnOff true", "click tgGame btnOptionsOnOff false");
        // Opening and closing the options resets the rating stars to all unlit.
        Assert.False(Shown("RateStarOn1"));
        Assert.True(Shown("RateStarOff5"));
    }

    [Fact]
    public void RatingAddressDependsOnTheCompany()
    {
        Load("MainMenu");
        // The company name is read on every click. The padded name still picks the first mail
        // address, an unknown name gives a mail link with no recipient, and the third name opens a
        // store page even for a rating of 2.
        foreach (var company in new[] { " DorsaTix ", "Nobody", "ValnoNix" })
        {
            Application.companyName = company;
            Do("click RatePanel RateAsButton 2");
        }
        Application.companyName = "TalneLor";
        // Rating 4 under a fourth name opens the store page.
        Do("click RatePanel RateAsButton 4");
        Assert.Equal(new[] { "mailto:contact@studio01.example?subject=Game&body=I rate this game at 2", "mailto:?subject=Game&body=I rate this game at 2",
            "http://www.amazon.com/gp/mas/dl/android?p=com.DefaultCompany.Game", "market://details?id=com.DefaultCompany.Game" }, Opened());
    }

    [Fact]
    public void LinkButtonsOpenTheirAddresses()
    {
        Load("MainMenu");
        // Five clicks give five addresses, in click order.
        Do("click PolicyButton OpenPolicy", "click PolicyButton OpenGameURL", "click MoreGamesButton OpenGameURL",
            "click YouTubeButton OpenUrlYouTube", "click tgGame OpenGameURL https://example.org/game");
        Assert.Equal(new[] { "http://studio03.example/privacy-policy", "market://details?id=com.DefaultCompany.Game",
            "https://play.google.com/store/apps/developer?id=LANRIDOR,+Llc",
            "https://www.youtube.com/channel/UCEzPv5QrIUbaIru7z2ddOsA?sub_confirmation=1", "https://example.org/game" }, Opened());
    }

    [Fact]
    public void LinksFallBackByCompanyName()
    {
        Load("MainMenu");
        Application.companyName = "Dorsa Tix";
        Do("click PolicyButton OpenPolicy", "click MoreGamesButton OpenGameURL");
        Application.companyName = "Valno Nix";
        Do("click PolicyButton OpenGameURL", "click MoreGamesButton OpenGameURL");
        Application.companyName = "ValdaBex";
        Do("click PolicyButton OpenPolicy", "click MoreGamesButton OpenGameURL");
        Application.companyName = "Nobody";
        Do("click MoreGamesButton OpenGameURL");
        // Seven clicks give six addresses, so one click opens nothing, and one of the addresses
        // opened is the empty string. Names with a space inside are still matched.
        Assert.Equal(new[] { "https://studio01.example/privacy-policy", "https://play.google.com/store/apps/developer?id=DorsaTix",
            "market://details?id=com.DefaultCompany.Game",
            "http://www.amazon.com/s/ref=bl_sr_mobile-apps?_encoding=UTF8&field-brandtextbin=Amazing%203D%20Games&node=2350149011",
            "", "https://play.google.com/store/apps/developer?id=BribeRio" }, Opened());
    }

    [Fact]
    public void MenuWaitsForTheAdSdkAndReportsPurchases()
    {
        Load("MainMenu");
        Assert.True(Shown("LoadingCanvas"));
        Do("wait 0.02");
        Assert.False(Shown("LoadingCanvas"));
        Do("click tgGame btnStart", "click TrainSelect CheatMoney", "click TrainSelect Next", "click TrainSelect BuyShip", "click TrainSelect buyUP 2");
        var lines = output.ToString().Split('\n').Select(l => l.TrimEnd('\r'));
        // Buying the train and buying upgrade 2 each print an ad and then an analytics event, in
        // that order. CheatMoney and Next print neither.
        Assert.Equal(new[] { "Ad: buyitem", "Event: Buy Train = 1", "Ad: upgrade", "Event: Upgrade Stat_2 = 1" },
            lines.Where(l => l.StartsWith("Ad: ") || l.StartsWith("Event: ")));
    }

    [Fact]
    public void TestAdsShowsTheSheetOnceLoaded()
    {
        Directory.CreateDirectory("Cloud/MenuTestBook");
        File.WriteAllText("Cloud/MenuTestBook/characters.csv", "name,age,health\nIvan,30,75.5\n");
        try
        {
            EngineHost.AddScene("AdsTest", () =>
            {
                var ads = Scenes.Obj("TestAds").AddComponent<TestAds>();
                // The fields are private, so they are set by reflection. A wrong name makes
                // GetField return null, and SetValue then throws.
                void Set(string field, object value) => typeof(TestAds).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ads, value);
                Set("loadingPanel", Scenes.Off(Scenes.Obj("LoadingPanel")));
                Set("charText", Scenes.Obj("CharText").AddComponent<Text>());
                Set("bookId", "MenuTestBook");
            });
            Load("AdsTest");
            Assert.True(Shown("LoadingPanel"));
            Do("wait 0.02");
            Assert.False(Shown("LoadingPanel"));
            // One frame later the cloud listener has been answered and the panel hides. The text
            // lists the status lines, then row 0 from the file: name, age in parentheses and
            // health.
            Assert.Equal("Загрузка данных..\nНе загружены данные по Crosspromo и Youtube\n<color=red>Облако недоступно</color>\n" +
                "Загружены данные из <b>файла</b>\n0 - Ivan (30) <color=red>75.5</color>\n", Text("CharText"));
        }
        finally
        {
            // Runs even when an assert fails. Cloud itself is removed only if nothing else is left
            // in it.
            Directory.Delete("Cloud/MenuTestBook", true);
            if (!Directory.EnumerateFileSystemEntries("Cloud").Any()) Directory.Delete("Cloud");
        }
    }
}
