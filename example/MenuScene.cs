// The main menu ("MainMenu", and "Menu" for Control.QuitButton): tgGame with its popups, level and line
// buttons, stars and sound controls; the train and wagon shop (TrainSelect) with its stat sliders and the
// wagon-capacity cell prefab (TrainList); engine and brakes panels (ShopPanel); rating (RateAs); links.
// Buttons that call a script are the object holding it: "click tgGame btnStart", "click TrainSelect Next".
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Scenes.Register uses this for both "MainMenu" and "Menu", so both scenes hold the same
    /// objects.
    /// </summary>
    static void MainMenu()
    {
        var canvas = Obj("Canvas");
        var game = Obj("tgGame").AddComponent<tgGame>();
        // The scene name is read when the scene is built, so it is "MainMenu" or "Menu", whichever
        // was loaded.
        game.strSceneMainMenu = Application.loadedLevelName;
        game.strSceneGame = "Game";
        game.levelMax = 3;
        // Only the main menu popup starts active; the other popups start inactive.
        game.popupMainMenu = Obj("MainMenuPopup", canvas);
        game.popupLevels = Off(Obj("LevelsPopup", canvas));
        game.popupOptions = Off(Obj("OptionsPopup", canvas));
        game.popupShop = Off(Obj("ShopPopup", canvas));
        game.popupLocation = Off(Obj("LocationPopup", canvas));
        game.popupPause = Off(Obj("PausePopup", canvas));
        game.popupWin = Off(Obj("WinPopup", canvas));
        game.popupLose = Off(Obj("LosePopup", canvas));
        // loadingCanvas is a non-public instance field set by reflection. If tgGame had no such
        // field, GetField would return null and SetValue would throw.
        typeof(tgGame).GetField("loadingCanvas", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, Obj("LoadingCanvas", canvas));
        game.LocationLoading = Off(Obj("LocationLoading", canvas));
        // Six popups get a Title label; the levels and shop popups get none.
        Titles(game.popupMainMenu, game.popupOptions, game.popupLocation, game.popupPause, game.popupWin, game.popupLose);

        game.imgSoundBtn = Add<Image>(game.popupOptions, "SoundButton");
        game.spSoundOn = new Sprite("SoundOn");
        game.spSoundOff = new Sprite("SoundOff");
        game.sliderSound = Add<Slider>(game.popupOptions, "SoundSlider");

        // levelMax sizes both the button array and the loop. nLevel is 1-based, so Level1 to
        // Level3 carry 1 to 3.
        game.levelBtns = new tgLevelBtn[game.levelMax];
        for (int i = 0; i < game.levelMax; i++)
        {
            var button = Obj("Level" + (i + 1), game.popupLevels);
            button.AddComponent<Image>();
            button.AddComponent<Button>();
            var level = game.levelBtns[i] = button.AddComponent<tgLevelBtn>();
            level.nLevel = i + 1;
            level.text = Label(button, "Level" + (i + 1) + "Text");
            level.imgBtn = new Sprite("LevelButton");
            level.imgBtnLocked = new Sprite("LevelButtonLocked");
        }
        // Line buttons are not interactable, so the click command reports them disabled and the
        // screen command lists them as disabled. Locked and ButtonBuy are bare children.
        GameObject Line(string name)
        {
            var line = Obj(name, game.popupLocation);
            line.AddComponent<Button>().interactable = false;
            Obj("Locked", line);
            Obj("ButtonBuy", line);
            return line;
        }
        game.FilyovskayaLineButton = Line("FilyovskayaLineButton");
        game.KalininskayLineButton = Line("KalininskayLineButton");
        // Three star pairs sit in the win popup, and both stars of each pair start active.
        game.starsOn = new GameObject[3];
        game.starsOff = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            game.starsOn[i] = Obj("StarOn" + (i + 1), game.popupWin);
            game.starsOff[i] = Obj("StarOff" + (i + 1), game.popupWin);
        }

        // All five lit rating stars start inactive, and all five unlit ones start active.
        var rate = Obj("RatePanel", game.popupMainMenu).AddComponent<RateAs>();
        rate.starsOn = new GameObject[5];
        rate.starsOff = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            rate.starsOn[i] = Off(Obj("RateStarOn" + (i + 1), rate.gameObject));
            rate.starsOff[i] = Obj("RateStarOff" + (i + 1), rate.gameObject);
        }
        Obj("PolicyButton", game.popupMainMenu).AddComponent<BtnUrl>();
        Obj("MoreGamesButton", game.popupMainMenu).AddComponent<BtnUrl>().isMoreGames = true;
        Obj("YouTubeButton", game.popupMainMenu).AddComponent<ButtonYouTube>();

        // The shop: models and camera in the world, its panel in ShopPopup, the money on the canvas.
        var shopRoot = Obj("TrainSelect");
        var shop = game.Market = shopRoot.AddComponent<TrainSelect>();
        shop.IsTrain = true;
        var camera = Obj("ShopCamera", null, 0, 2, -6);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        shop.cam = camera.transform;
        shop.pos1 = Obj("CamTrainView", null, 0, 2, -6).transform;
        shop.pos2 = Obj("CamVagonView", null, 3, 2, -6).transform;
        shop.TrainMarket = Obj("TrainMarket", shopRoot);
        shop.VagonMarket = Off(Obj("VagonMarket", shopRoot, 3));
        shop.trains = new GameObject[8];
        // All eight shop trains start inactive; of the five wagons only the first stays active.
        for (int i = 0; i < 8; i++) shop.trains[i] = Off(Obj("ShopTrain" + (i + 1), shop.TrainMarket));
        shop.Vagons = new GameObject[5];
        for (int i = 0; i < 5; i++) shop.Vagons[i] = Obj("ShopWagon" + (i + 1), shop.VagonMarket);
        for (int i = 1; i < 5; i++) Off(shop.Vagons[i]);

        var panel = game.popupShop;
        // The money label is on the canvas, not in the shop popup, so it stays visible while the
        // popup is closed.
        shop.Score = Label(canvas, "ScoreText");
        shop.TrainNameText = Label(panel, "TrainNameText");
        shop.TrainCost = Label(panel, "TrainCostText");
        shop.buttonNext = Obj("NextButton", panel);
        shop.buttonPrev = Obj("PrevButton", panel);
        shop.Play = Obj("PlayButton", panel);
        shop.PlayText = Label(shop.Play, "PlayText");
        shop.Buy = Obj("BuyButton", panel);
        string[] stats = { "Speed", "Engine", "Brakes", "Wagons" };
        shop.sliders = new Slider[4];
        shop.money = new Text[4];
        shop.buybutton = new GameObject[4];
        shop.coastModificator = new float[] { 100, 150, 120, 500 };
        // The four stats share index i across sliders, cost labels, buy buttons and
        // coastModificator. Sliders take whole numbers up to 5: from 0, except Wagons, which
        // starts at 2.
        for (int i = 0; i < 4; i++)
        {
            var slider = shop.sliders[i] = Add<Slider>(panel, stats[i] + "Slider");
            slider.minValue = i == 3 ? 2 : 0;
            slider.maxValue = 5;
            slider.wholeNumbers = true;
            shop.buybutton[i] = Obj(stats[i] + "UpButton", panel);
            shop.money[i] = Label(shop.buybutton[i], stats[i] + "Cost");
        }
        shop.Tartgetparent = Obj("WagonCells", panel).transform;
        shop.TrainsList = new List<TrainList>();
        // The wagon cell becomes the prefab for shop rows under WagonCells, and the row list
        // starts empty.
        var cell = Obj("WagonCell");
        var list = cell.AddComponent<TrainList>();
        list.Col = Label(cell, "WagonCellCapacity");
        list.Cost = Label(cell, "WagonCellCost");
        list.Buybtn = Obj("WagonCellBuy", cell);
        shop.TVagonPrefab = EngineHost.MakePrefab(cell);

        Label(panel, "TextScore");
        // Builds an upgrade panel in the shop popup with an indicator image and a buy button
        // object. Engine takes type 1 and Brakes type 2.
        ShopPanel Upgrade(string name, int type)
        {
            var upgrade = Obj(name + "Panel", panel).AddComponent<ShopPanel>();
            upgrade.type = type;
            upgrade.indicator = Add<Image>(upgrade.gameObject, name + "Indicator");
            upgrade.btnBuy = Add<Image>(upgrade.gameObject, name + "BuyButton").gameObject;
            return upgrade;
        }
        Upgrade("Engine", 1);
        Upgrade("Brakes", 2);
    }
}
