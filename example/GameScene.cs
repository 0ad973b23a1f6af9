// The "Game" scene: a round line of waypoints with a junction and a loop, the player's train with a
// wagon and a follower for each wagon count, six stations, a signal, a speed-limit zone, station
// gates, a yard of vehicles, passengers and trees.
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Waypoints on the line, 5 units apart on a circle; the train starts at index 40.</summary>
    public const int LinePoints = 100;
    /// <summary>
    /// Radius of the line's circle: 100 waypoints on it are 2π·80/100 ≈ 5.03 units apart, so one
    /// step of index is about 5 units of track.
    /// </summary>
    const float Radius = 80;

    /// <summary>Index of the waypoint each station stands at.</summary>
    public static readonly int[] StationAt = { 75, 15, 30, 6, 95, 36 };

    /// <summary>A point of the line at the (fractional) waypoint index, offset outward.</summary>
    public static Vector3 OnLine(float index, float outward = 0)
    {
        // Maps the index to an angle, one full turn per LinePoints, so index 100 lands on index 0
        // and fractions fall between waypoints. Example: index 25 gives a = π/2, and with outward
        // 10 the point is about (0, 0, 90). A negative outward moves inward.
        double a = 2 * Math.PI * index / LinePoints;
        return new Vector3((float)Math.Cos(a) * (Radius + outward), 0, (float)Math.Sin(a) * (Radius + outward));
    }

    /// <summary>
    /// The line point goes to Obj as a local position. Under a parent it is relative to that
    /// parent, which matches world space only while the parent sits at the origin.
    /// </summary>
    static GameObject At(string name, GameObject parent, float index, float outward = 0)
    {
        var p = OnLine(index, outward);
        return Obj(name, parent, p.x, p.y, p.z);
    }

    /// <summary>
    /// Makes a tagged trigger on the line, with radius 2 and tag "Untagged" by default. It returns
    /// the object so callers can add a script to it or move it.
    /// </summary>
    static GameObject TriggerAt(string name, GameObject parent, float index, float radius = 2, string tag = "Untagged")
    {
        var go = At(name, parent, index);
        go.tag = tag;
        go.AddComponent<Collider>().radius = radius;
        return go;
    }

    /// <summary>
    /// Adds a new AudioSource on each call, so calling it twice on one object, as Car does, gives
    /// two separate sources.
    /// </summary>
    static AudioSource Sound(GameObject go) => go.AddComponent<AudioSource>();

    /// <summary>
    /// Builds the Game scene in one pass: the interface and Control first, then the line, trains,
    /// bots, missions, scenery, yard, passengers and trees. Each step wires fields on scripts made
    /// earlier in the pass.
    /// </summary>
    static void Game()
    {
        // The interface that Control drives.
        var ui = Obj("Canvas");
        // GameScreen stays active while the pause, select and time-fail screens start inactive.
        // The mission table sits inside the select screen.
        var game = Obj("GameScreen", ui);
        var pause = Off(Obj("PauseScreen", ui));
        var select = Off(Obj("SelectScreen", ui));
        var table = Obj("MissionTable", select).AddComponent<RectTransform>();
        var timeFail = Off(Obj("TimeFailScreen", ui));
        // Only the pause and time-fail screens get a Title label, so the screen command names them
        // when they are open.
        Titles(pause, timeFail);
        var returnButton = Off(Obj("ReturnButton", select));
        // The return button starts inactive, and its ChoiseActivator holds the game screen as
        // toActive and the select screen as toDeactive.
        var back = returnButton.AddComponent<ChoiseActivator>();
        back.toActive = game;
        back.toDeactive = select;
        var timePanel = Obj("TimePanel", game);

        var controlObj = Obj("Control");
        Sound(controlObj);
        var control = controlObj.AddComponent<Control>();
        control.GameScreen = game;
        control.PauseScreen = pause;
        control.SelectScreen = select;
        control.TimeFailScreen = timeFail;
        control.ReturnButton = returnButton;
        control.CameraMapGame = Obj("CameraMapGame");
        control.CameraMapGame.AddComponent<ChangePos>().type = 1;
        control.CameraMapPause = Off(Obj("CameraMapPause"));
        control.CameraScreen = Obj("CameraScreen", ui);
        control.scoreText = Label(game, "Score");
        control.Speed = Label(game, "Speed");
        control.scoreTextpenalty = Label(game, "Penalty");
        control.scoreTextadd = Label(game, "ScoreAdd");
        control.Capacity = Label(game, "Capacity");
        control.CapacityChange = Label(game, "CapacityChange");
        // The signal warning label is made with its text set and then disabled, and the
        // speed-limit label is disabled too. The screen command lists a Text only while it is
        // enabled, so neither shows until something enables it.
        control.SemaforAtt = Label(game, "SemaforAtt", "Signal ahead");
        control.SemaforAtt.enabled = false;
        control.SpeedLimit = Label(game, "SpeedLimit");
        control.SpeedLimit.enabled = false;
        control.TimeLimit = Label(timePanel, "TimeLimit");
        // The door button image starts disabled. The two sprites are its open and closed faces.
        control.openDoor = Add<Image>(game, "DoorButton");
        control.openDoor.enabled = false;
        control.sprite_open = new Sprite("door_open");
        control.sprite_close = new Sprite("door_close");
        control.Arrow = Off(Obj("Arrow", game));
        // The acceleration slider spans -2.5 to 1.5, a width of 4, and starts at its minimum.
        // "slide AccelerationSlider 1" sets its value through Commands.
        var slider = Add<Slider>(game, "AccelerationSlider");
        slider.minValue = -2.5f;
        slider.maxValue = 1.5f;
        slider.value = -2.5f;
        control.AccelerationSlider = slider;
        control.snd1 = Sound(Obj("Speaker"));
        control.sound_door = new AudioClip("door");
        control.Butt = new AudioClip("button");
        control.ad = new AudioClip("announcement");
        control.ad1 = new AudioClip("announcement1");
        control.Toot = new AudioClip("horn");
        control.doorclose = new AudioClip("door_close");
        control.Cabin = Obj("Cabin");
        control.ScoreTextprefab = ScorePrefab();
        // The smoke object gets a Destroyer with life 2 and becomes Control's smoke prefab.
        var smoke = Obj("Smoke");
        smoke.AddComponent<Destroyer>().life = 2;
        control.SmokePrefab = EngineHost.MakePrefab(smoke);
        Obj("ControlAddon").AddComponent<ControlAddon>();

        // The line, made by InitScript from its prefab.
        var train = Obj("Train");
        Sound(train);
        var trainScr = train.AddComponent<Train>();
        trainScr.control = control;
        // InitScript.Awake instantiates Lines[0], so this single-entry array holds the line that
        // appears in the scene.
        var init = Obj("InitScript").AddComponent<InitScript>();
        init.Lines = new[] { Line() };

        // The player's train: the engine, then for each wagon count a wagon and a follower.
        var cars = new GameObject[5];
        var followers = new GameObject[5];
        var vagonsCamera = new GameObject[5];
        var player = Car("PLAYER", trainScr, 0, true);
        player.tag = "Player";
        var engine = player.GetComponent<trainCar>();
        engine.MainEngine = true;
        engine.trains = new GameObject[8];
        // Eight engine models sit under the engine's model object, all inactive, each with an End
        // marker from Model.
        for (int i = 0; i < 8; i++) engine.trains[i] = Off(Model("Engine" + i, engine.TrainObj));
        engine.LeftGlow = Obj("LeftGlow", player);
        engine.RightGlow = Obj("RightGlow", player);
        var camera = Obj("Camera", player);
        camera.tag = "MainCamera";
        control.cam = camera.AddComponent<Camera>();
        // The optimizer is given the tag "LOD", which the houses below carry. Its sqrDist is 100 *
        // 100 = 10000, the square of a 100-unit distance.
        Obj("Optimizer", player).AddComponent<Optimizer>().Set(o => { o.on = true; o.gtag = "LOD"; o.sqrDist = 100 * 100; });
        cars[0] = player;
        // Wagons 1 to 4 start inactive at waypoints 38.8, 37.6, 36.4 and 35.2. Each 1.2-waypoint
        // step is about 6.03 units, close to the 6-unit End offset in Model.
        // InitScript.InitNextTrain(i) activates cars[i], where index 0 is the engine, which is
        // already active.
        for (int i = 1; i < 5; i++)
        {
            cars[i] = Off(Car("Wagon" + i, trainScr, i, true));
            var car = cars[i].GetComponent<trainCar>();
            car.fullTrains = new[] { Model("Full", car.TrainObj) };
            car.emptyTrains = new[] { Model("Empty", car.TrainObj) };
            // Each wagon's door object is tagged VagonAnimator and carries an Animator.
            Obj("Doors", car.TrainObj).Set(d => { d.tag = "VagonAnimator"; d.AddComponent<Animator>(); });
        }
        // Follower i gets indexer i + 1, so it stands where car i + 1 stands, and follower 4 goes
        // one step further, to waypoint 34. Each starts inactive and is marked as a bonus train.
        // It targets car i, and car i points back to it through bonustranform.
        // InitNextBonusTrain(i) activates it.
        for (int i = 0; i < 5; i++)
        {
            followers[i] = Off(Car("Follower" + i, trainScr, i + 1, false));
            var f = followers[i].GetComponent<trainCar>();
            f.IsBonusTrain = true;
            f.target = cars[i];
            cars[i].GetComponent<trainCar>().bonustranform = followers[i];
            // Each car's camera spot is its child at local (4, 3, 0).
            vagonsCamera[i] = Obj("VagonCamera" + i, cars[i], 4, 3, 0);
        }
        init.Trains = cars;
        init.BonusTrain = followers;
        init.MainTrain = trainScr;
        init.MainCar = engine;
        trainScr.trainCar = engine;
        control.trainCar = engine;
        control.VagonsCamera = vagonsCamera;
        control.center = player;
        Obj("SelectedModels").AddComponent<Selectedtrain>().trains =
            new[] { Obj("Model0"), Obj("Model1"), Obj("Model2") };
        var reversor = Obj("Reversor").AddComponent<Reversornot>();
        reversor.Train = player;
        reversor.meshMain = new GameObject[0];
        Obj("ReversePoints").AddComponent<Reversgame5>().pointZ = new[] { Obj("PointBack"), Obj("PointForw") };
        var sky = Obj("Sky");
        Obj("Initiate").AddComponent<initiate>().prefab = EngineHost.MakePrefab(sky);

        // A bot train on the line, and one on a straight track beside it.
        var bot = Car("BotTrain", trainScr, 0, true);
        bot.transform.position = OnLine(1);
        bot.GetComponent<trainCar>().bot = true;
        bot.GetComponent<trainCar>().bonustranform = Obj("BotRear", bot, 0, 0, -3);
        // The straight-track bot is a root object at (0, 0, -200), 120 units beyond the circle,
        // given vectr Vector3.forward and speed 5.
        var straight = Obj("BotTrainStraight", null, 0, 0, -200).AddComponent<trainbot>();
        straight.speed = 5;
        straight.vectr = Vector3.forward;

        // Missions and stations.
        var missions = Obj("MissionManager").AddComponent<MissionManager>();
        missions.StationsPrefab = Stations();
        missions.prefabcell = MissionCell();
        missions.parent = table;
        missions.MissList = new System.Collections.Generic.List<MissionList>();
        missions.On = new Sprite("cell_on");
        missions.Off = new Sprite("cell_off");
        missions.Block = new Sprite("cell_blocked");
        missions.SelectSprite = new Sprite("cell_selected");
        missions.BaseReward = 100;
        missions.RewardCoaf = 0.7f;
        missions.rewardForCarriege = 50;
        Obj("Updater").AddComponent<Updater>().train = player;

        // Scenery along the line: signal, speed limit, gates, direction and map triggers.
        var signal = Obj("Signal").AddComponent<SemaforManager>();
        signal.mat = new Material("semafor");
        signal.red = new Texture("red");
        signal.green = new Texture("green");
        signal.gray = new Texture("gray");
        // The warning trigger, tagged SemaforAtt, stands at waypoint 43, 3 waypoints (about 15
        // units) from the train's start index. A plain trigger stands at 46.
        TriggerAt("SemaforAtt", null, 43, 2, "SemaforAtt");
        TriggerAt("SemaforPref", null, 46);
        // One zone object carries two colliders centred at waypoints 48 and 60. The object sits at
        // the origin, so the centres are line points. speedmax and limitimage are parallel arrays:
        // entry i's limit goes with sprite i.
        var limit = Obj("SpeedLimitZone").AddComponent<cupofspeed>();
        limit.gameObject.AddComponent<Collider>().Set(c => { c.radius = 2; c.center = OnLine(48); });
        limit.gameObject.AddComponent<Collider>().Set(c => { c.radius = 2; c.center = OnLine(60); });
        limit.speedmax = new float[] { 300, 40, 50 };
        limit.limitimage = new[] { new Sprite("limit"), new Sprite("limit40"), new Sprite("limit50") };
        limit.engine = Add<Image>(game, "SpeedLimitSign");
        limit.engine.enabled = false;
        Obj("DoorManager").AddComponent<DoorManager>();
        // Gates stand 6 units outside the line at waypoints 52, 57 and 62. Each has two door
        // transforms and a trigger tagged Doors at the same index, reparented under the gate.
        foreach (var index in new[] { 52, 57, 62 })
        {
            var gate = At("Gate" + index, null, index, 6).AddComponent<StationDoor>();
            gate.doorPositive = Obj("DoorPositive", gate.gameObject).transform;
            gate.doorNegative = Obj("DoorNegative", gate.gameObject).transform;
            var t = TriggerAt("GateTrigger", null, index, 2, "Doors");
            t.transform.parent = gate.transform;
        }
        // Of these direction and map triggers only RightOrLeft carries a script, and none is
        // tagged. Right is a bare object at the origin.
        TriggerAt("RightOrLeft", null, 50).AddComponent<RightorLeft>();
        Obj("Right");
        TriggerAt("BOOLR", null, 64);
        TriggerAt("MapInvertForw", null, 66);
        TriggerAt("BOOLL", null, 22);
        TriggerAt("MapInvertBack", null, 23);
        // The map starts with its forward child shown and its back child hidden.
        var map = Obj("Map").AddComponent<MapStation>();
        map.mapForw = Obj("MapForw", map.gameObject);
        map.mapBack = Off(Obj("MapBack", map.gameObject));

        // The yard: vehicles kept in a pool, spawned at spots by the line.
        var allRovers = Obj("AllRovers").AddComponent<AllRovers>();
        var rover = Obj("Rover");
        rover.AddComponent<Animator>();
        rover.AddComponent<Rover>().maxSpeed = 2;
        Obj("RoversPool", allRovers.gameObject, 0, -100, 0).AddComponent<RoversPool>().roverPrefabs = new[] { EngineHost.MakePrefab(rover) };
        // The yard stands 40 units outside waypoint 70, at radius 120. It allows 2 rovers over 4
        // spots placed on its local x at 0, 12, 24 and 36.
        var yard = At("Yard", null, 70, 40).AddComponent<Yard>();
        yard.maxRovers = 2;
        for (int i = 0; i < 4; i++) Obj("BotSpot" + i, yard.gameObject, i * 12, 0, 0).AddComponent<BotSpot>();

        // Passengers walking off, and one that appears once the train is away.
        var passenger = Obj("Passenger");
        passenger.AddComponent<NavMeshAgent>();
        passenger.AddComponent<AI>();
        EngineHost.MakePrefab(passenger);
        // The spawn point is 10 units outside waypoint 40, the respawn point reP 10 outside 41,
        // and the exit 20 outside 45.
        var respavn = At("PassengerSpawn", null, 40, 10).AddComponent<Respavn>();
        respavn.objname = "Passenger";
        respavn.reP = OnLine(41, 10);
        respavn.tempExitObj = At("PassengerExit", null, 45, 20).transform;
        var walker = At("Walker", null, 75, 12);
        walker.AddComponent<NavMeshAgent>();
        walker.AddComponent<Animator>();
        walker.AddComponent<Collider>();
        walker.AddComponent<botout>();
        // The botout trigger is made on the line at 78, then moved 25 units outward, with radius
        // 1.
        TriggerAt("BotOut", null, 78, 1, "botout").transform.position = OnLine(78, 25);

        // Trees and houses, culled by distance.
        var bushes = Obj("Bushes").AddComponent<TreeOptimizator>().Set(t => t.distDraw = 100);
        // Bushes every 5 waypoints give 20, at radius 70 under Bushes. Trees every 4 give 25 at
        // radius 95, tagged TREE. Houses every 10 give 10 at radius 60, tagged LOD.
        for (int i = 0; i < LinePoints; i += 5) At("Bush", bushes.gameObject, i, -10).AddComponent<Renderer>();
        for (int i = 0; i < LinePoints; i += 4) At("Tree", null, i, 15).tag = "TREE";
        for (int i = 0; i < LinePoints; i += 10) At("House", null, i, -20).tag = "LOD";
        Obj("TreeCulling").AddComponent<treeopt>().Set(t => { t.player = player; t.dist = 100; });
        // The stations respawn trigger is moved to (0, 0, 500), far off the line, and holds the
        // same stations prefab as the mission manager.
        var stationsRespawn = TriggerAt("StationsRespawn", null, 0, 2);
        stationsRespawn.transform.position = new Vector3(0, 0, 500);
        stationsRespawn.AddComponent<respawn>().prefab = missions.StationsPrefab;
    }

    /// <summary>
    /// Runs the action on the object and returns that same object, so setup can sit inside an
    /// expression. T keeps the caller's type, so Set on a Collider returns a Collider.
    /// </summary>
    static T Set<T>(this T o, Action<T> set)
    {
        set(o);
        return o;
    }

    /// <summary>The line prefab: the waypoints, the loop and junction points, the direction triggers.</summary>
    static GameObject Line()
    {
        var line = Obj("Line1");
        var points = Obj("Line1WayPointsGroup", line);
        // Waypoints 0 to 99, one per index; index 100 would repeat waypoint 0.
        for (int i = 0; i < LinePoints; i++) At("WayPoint" + i, points, i);
        var branch = Obj("Line1Branch", line);
        // Eleven branch points run from index 99 to 101 in steps of 0.2, pushed outward by
        // 8·sin(πi/10). That is 0 at both ends and 8 at i = 5, index 100, the spot of waypoint 0.
        // So the loop leaves at 99, bulges 8 units out and rejoins at waypoint 1.
        for (int i = 0; i <= 10; i++) At("BranchPoint" + i, branch, LinePoints - 1 + i * 0.2f, 8 * (float)Math.Sin(Math.PI * i / 10));
        // Plain triggers stand at 41 and 84, and one tagged choose at 86, ahead of the junction at
        // 90.
        TriggerAt("Forward", line, 41);
        TriggerAt("ForwardC", line, 84);
        TriggerAt("Choose", line, 86, 2, "choose");
        // The junction's PathPoint lists the main waypoints and the branch as next groups, with
        // both directions set.
        var junction = TriggerAt("Junction", line, 90, 2, "WP").AddComponent<PathPoint>();
        junction.Wpnext = new[] { points, branch };
        junction.LeftDir = junction.RightDir = true;
        // The branch end is made at index 0, then moved to index 100 pushed out 8·sin(π/2) = 8,
        // the spot of branch point 5. Its only next group is the main waypoints.
        var back = TriggerAt("BranchEnd", line, 0, 2, "WP").AddComponent<PathPoint>();
        back.transform.position = OnLine(LinePoints - 1 + 1, 8 * (float)Math.Sin(Math.PI / 2));
        back.Wpnext = new[] { points };
        back.LeftDir = back.RightDir = true;
        return EngineHost.MakePrefab(line);
    }

    /// <summary>A car of the train: a trainCar with a collider and its model object.</summary>
    static GameObject Car(string name, Train trainScr, int indexer, bool engine)
    {
        // Places the car back from the start at 40 by 1.2 waypoints per indexer, about 6 units
        // each. target starts as the car itself, and the follower loop overwrites it.
        var go = At(name, null, 40 - indexer * 1.2f);
        go.AddComponent<Collider>().radius = 1;
        var car = go.AddComponent<trainCar>();
        car.trainScr = trainScr;
        car.indexer = indexer;
        car.engine = engine;
        car.target = go;
        // Each car gets a child model object and two AudioSources, kept as audiobrakes and
        // audiost.
        car.TrainObj = Obj(name + "Model", go);
        car.audiobrakes = Sound(go);
        car.audiost = Sound(go);
        return go;
    }

    /// <summary>A model whose end, 6 units behind it, is where the next car starts.</summary>
    static GameObject Model(string name, GameObject parent)
    {
        var model = Obj(name, parent);
        // End sits at local (0, 0, 6) with an enddistance script and a collider.
        var end = Obj("End", model, 0, 0, 6);
        end.AddComponent<enddistance>();
        end.AddComponent<Collider>();
        return model;
    }

    /// <summary>The text that rises over a wagon: "+reward", or "GO".</summary>
    static GameObject ScorePrefab()
    {
        var text = Obj("ScoreText");
        // The rising text holds a shadow and a white TextMesh, and its Destroyer has life 5.
        var score = text.AddComponent<Pscore>();
        score.shadow = Add<TextMesh>(text, "Shadow");
        score.white = Add<TextMesh>(text, "White");
        text.AddComponent<Destroyer>().life = 5;
        return EngineHost.MakePrefab(text);
    }

    /// <summary>The stations prefab: each station with its activator, exit, deactivator, map icon,
    /// camera spots (for the forward and the back map) and passengers.</summary>
    static GameObject Stations()
    {
        var stations = Obj("Stations");
        stations.tag = "Stations";
        // One station per StationAt entry, in that order, so station 0 is at waypoint 75 and
        // station 3 at 6.
        for (int i = 0; i < StationAt.Length; i++)
        {
            int at = StationAt[i];
            var station = Obj("Station" + i, stations);
            station.tag = "Station";
            var info = station.AddComponent<StationInfo>();
            info.nameStation = "Station " + i;
            info.nameSt2 = "";
            // The platform starts inactive, 5 units outside the line. The activator 2 waypoints
            // before it and the deactivator 2 after it both hold it. With these indexes they reach
            // 4 (station 3) and 97 (station 4), inside 0 to 99.
            var platform = Off(At("Platform", station, at, 5));
            TriggerAt("Activator", station, at - 2).AddComponent<StationActivator>().CurrentStation = platform;
            TriggerAt("Exit", station, at).AddComponent<Exit>();
            TriggerAt("Deactivator", station, at + 2).AddComponent<StationDeactivator>().CurrentStation = platform;
            // The icon is 3 units out, and the camera spots are 10 units out (tag camst) and 10 in
            // (tag camstback).
            At("Icon", station, at, 3).AddComponent<SpriteRenderer>();
            At("CameraSpot", station, at, 10).tag = "camst";
            At("CameraSpotBack", station, at, -10).tag = "camstback";
            // Only station 0 is marked firstStation. Its two men, at local x 0 and 1, head for the
            // exit 20 units out when AI.Start runs.
            var people = At("People", station, at, 6).AddComponent<PeopleSpawn>();
            people.firstStation = i == 0;
            var exit = At("PeopleExit", station, at, 20);
            for (int p = 0; p < 2; p++)
            {
                var man = Obj("Man" + p, people.gameObject, p, 0, 0);
                man.AddComponent<NavMeshAgent>();
                man.AddComponent<AI>().exitObj = exit;
            }
            // A boarding trigger stands 1 waypoint before the station and an alighting one 1
            // after, the latter with on set to false. Both point at the same spawn.
            TriggerAt("PeopleOn", station, at - 1).AddComponent<TriggerPeople>().pS = people;
            var off = TriggerAt("PeopleOff", station, at + 1).AddComponent<TriggerPeople>();
            off.pS = people;
            off.on = false;
        }
        return EngineHost.MakePrefab(stations);
    }

    /// <summary>A row of the mission table.</summary>
    static GameObject MissionCell()
    {
        var cell = Obj("Mission");
        // The row's background Image is fon, and its five labels hold name, cargo, wagon count,
        // time and reward.
        var row = cell.AddComponent<MissionList>();
        row.fon = cell.AddComponent<Image>();
        row.Name = Label(cell, "Name");
        row.CargoName = Label(cell, "Cargo");
        row.CountCargo = Label(cell, "Wagons");
        row.Time = Label(cell, "Time");
        row.Reward = Label(cell, "Reward");
        return EngineHost.MakePrefab(cell);
    }
}
