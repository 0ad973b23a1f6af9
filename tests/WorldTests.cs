// The "Game" scene around the line: the yard's vehicles, passengers, culling and streaming,
// direction and map.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Loads the Game scene through LoadGame, moves the train with the acceleration slider and waits,
/// or places the player along the line, and checks how the world around the track responds. It
/// covers yard vehicles coming out and being parked, passengers walking to their exits, and houses,
/// trees and bushes culled by distance. It also covers stations rebuilt on respawn, the driving
/// side, the map cameras and station labels. Global flags such as reverse are set before the scene
/// loads.
/// </summary>
public class WorldTests : GamePlay
{
    /// <summary>
    /// Only Rover components that are enabled count as out on the line.
    /// </summary>
    static Rover[] Out() => Object.FindObjectsOfType<Rover>().Where(r => r.enabled).ToArray();

    [Fact]
    public void YardVehiclesComeOutAsTheTrainNearsAndDriveAbout()
    {
        LoadGame();
        Object.FindObjectOfType<Yard>().maxRovers = 3;
        Assert.Empty(Out());
        Do("slide AccelerationSlider 1.5", "wait 16");
        var rovers = Out();
        Assert.Equal(3, rovers.Length);
        Assert.All(rovers, r => Assert.Equal("AllRovers", r.transform.parent.name));
        var at = rovers.Select(r => r.transform.position).ToArray();
        Do("wait 10");
        Assert.Contains(rovers, r => Vector3.Distance(r.transform.position, at[System.Array.IndexOf(rovers, r)]) > 1);
        // Moving a vehicle onto its target makes it finish its route on the next frame, and the
        // log is then checked for exceptions.
        rovers[0].transform.position = rovers[0].target.position;
        Do("wait 0.02");
        Assert.DoesNotContain("Exception", output.ToString());
    }

    [Fact]
    public void YardSpawnsOnly30To130UnitsFromTheTrainOutsideAVehiclesZoneAndParksTheRest()
    {
        LoadGame();
        var yard = Object.FindObjectOfType<Yard>();
        yard.maxRovers = 4;
        var spots = yard.GetComponentsInChildren<BotSpot>();
        var blocker = new GameObject("Blocker");
        blocker.transform.parent = GameObject.Find("AllRovers").transform;
        // The blocker sits 3.5 units from spot 0 under AllRovers, so that spot lies inside a
        // vehicle's zone and stays empty.
        blocker.transform.position = spots[0].transform.position + new Vector3(0, 0, 3.5f);
        var middle = (spots[0].transform.position + spots[3].transform.position) / 2;
        // At 20 units the train is too close, at 40 spots 1 to 3 fill while blocked spot 0 stays
        // empty, and at 135 it is too far, so no spot holds a vehicle.
        foreach (var away in new[] { 20, 40, 135 })
        {
            Player.transform.position = middle - new Vector3(0, 0, away);
            Do("wait 0.2");
            // Joins the indices of spots holding a vehicle, so "123" means spots 1, 2 and 3 each
            // have one.
            Assert.Equal(away == 40 ? "123" : "", string.Concat(spots.Select((s, i) => s.myBaby != null ? i.ToString() : "")));
        }
        Assert.Empty(Out());
        Assert.Equal(30, GameObject.Find("RoversPool").transform.childCount);
    }

    [Fact]
    public void PassengersWalkOffTheFirstStationAndOneAppearsOnceTheTrainIsAway()
    {
        LoadGame();
        Assert.Equal(2, Object.FindObjectsOfType<AI>().Length);
        Do("wait 12");
        var exit = GameObject.Find("PeopleExit").transform.position;
        Assert.True(Vector3.Distance(GameObject.Find("Man0").transform.position, exit) < 0.1f);
        Assert.False(Shown("Walker"));
        Do("slide AccelerationSlider 1.5", "wait 24");
        Assert.True(Shown("Passenger") && !Shown("PassengerSpawn"));
        Do("wait 8");
        Assert.True(Vector3.Distance(GameObject.Find("Passenger").transform.position, GameObject.Find("PassengerExit").transform.position) < 0.1f);
    }

    [Fact]
    public void PassengerAppearsOnlyBeyond100UnitsAndTheExitTriggerHidesTheWaitingOnes()
    {
        LoadGame();
        var spawn = GameObject.Find("PassengerSpawn").transform.position;
        // 95 and 105 units put the train on either side of the 100-unit distance needed for the
        // passenger to appear.
        Player.transform.position = spawn + new Vector3(95, 0, 0);
        Do("wait 0.1");
        Assert.False(Shown("Passenger"));
        Player.transform.position = spawn + new Vector3(105, 0, 0);
        Do("wait 0.1");
        Assert.True(Shown("Passenger") && !Shown("PassengerSpawn"));
        // The exit trigger lies between 72 and 76 along the line: before it Man0 still shows, and
        // past it both waiting men are hidden.
        Place(72);
        Assert.True(Shown("Man0"));
        Place(76);
        Assert.False(Shown("Man0") || Shown("Man1"));
    }

    [Fact]
    public void HousesTreesAndBushesFarFromTheTrainAreHiddenAndShownAgainAsItPasses()
    {
        LoadGame();
        // Rounds each LOD house's position along the line and sorts the results, so the shown set
        // reads as a list such as 20 to 60.
        int[] Houses() => GameObject.FindGameObjectsWithTag("LOD").Select(h => (int)System.Math.Round(Along(h))).OrderBy(i => i).ToArray();
        Do("wait 0.5");
        var trees = GameObject.FindGameObjectsWithTag("TREE");
        Assert.Equal(new[] { 20, 30, 40, 50, 60 }, Houses());
        Do("slide AccelerationSlider 1.5", "wait 22", "slide AccelerationSlider -2.5", "wait 20");
        Assert.Equal(new[] { 0, 60, 70, 80, 90 }, Houses());
        var nearNow = GameObject.FindGameObjectsWithTag("TREE");
        Assert.Contains(nearNow, t => !trees.Contains(t));
        Assert.Contains(trees, t => !t.activeSelf);
        // Each tree is active exactly when it is within 100 units of the player, whether or not it
        // was near at the start.
        Assert.All(trees.Concat(nearNow), t => Assert.Equal(Vector3.Distance(t.transform.position, Player.transform.position) < 100, t.activeSelf));
        var cam = Camera.main.transform.position;
        var bushes = Object.FindObjectsOfType<Renderer>().Where(r => r.name == "Bush").ToArray();
        Assert.Contains(bushes, b => !b.enabled);
        // Bushes are measured to the camera, not the player, on the ground plane only, with 100
        // units counting as near.
        Assert.All(bushes, b => Assert.Equal(new Vector3(b.transform.position.x - cam.x, 0, b.transform.position.z - cam.z).magnitude <= 100, b.enabled));
    }

    [Fact]
    public void TreesHiddenFarAwayComeBackInAForestOfOverAThousand()
    {
        GameObject player = null;
        var far = new System.Collections.Generic.List<GameObject>();
        EngineHost.AddScene("Forest", () =>
        {
            player = Scenes.Obj("Player");
            for (int i = 0; i < 4000; i++)
            {
                // Odd-numbered trees get 200 as the position argument and form the far group
                // checked later.
                var tree = Scenes.Obj("Tree", null, i % 2 * 200);
                tree.tag = "TREE";
                if (i % 2 == 1) far.Add(tree);
            }
            var culling = Scenes.Obj("TreeCulling").AddComponent<treeopt>();
            culling.player = player;
            culling.dist = 100;
        });
        Load("Forest");
        Do("wait 0.1");
        // The t check skips trees Unity has destroyed, since a destroyed object converts to false.
        Assert.DoesNotContain(far, t => t && t.activeSelf);
        player.transform.position = new Vector3(200, 0, 0);
        Do("wait 3");
        Assert.Contains(far, t => t && t.activeSelf);
    }

    [Fact]
    public void RespawnTriggerRebuildsTheStationsForTheUpdaterAndSmokeClearsAfterItsLife()
    {
        LoadGame();
        var before = GameObject.FindGameObjectWithTag("Stations");
        // Placing the player at z 500 sets off the respawn trigger; no Stations object exists
        // before it, and one exists after.
        Player.transform.position = new Vector3(0, 0, 500);
        Do("wait 0.1");
        var now = GameObject.FindGameObjectWithTag("Stations");
        Assert.True(before == null && now != null);
        var stations = Object.FindObjectOfType<Updater>().station.Where(s => s != null);
        // Each non-null station the Updater holds must sit under the new Stations object, one per
        // Scenes.StationAt entry.
        Assert.Equal(Scenes.StationAt.Length, stations.Count(s => s.transform.parent.gameObject == now));
        Object.Instantiate(Resources.Load("Smoke", typeof(GameObject)));
        // Smoke is still shown at 1.9 seconds and gone by 2.1, so its life ends between the two.
        Do("wait 1.9");
        Assert.True(Shown("Smoke(Clone)"));
        Do("wait 0.2");
        Assert.False(Shown("Smoke(Clone)"));
    }

    [Fact]
    public void DirectionTriggersSetTheSideAndTheMapCameraFollowsTheTrain()
    {
        LoadGame();
        // At 14 seconds the train has not yet set the right side; by 24 it has, with the forward
        // map shown and both log lines written.
        Do("slide AccelerationSlider 1.5", "wait 14");
        Assert.False(Global.right);
        Do("wait 10");
        Assert.True(Global.right && Shown("MapForw") && !Shown("MapBack"));
        Assert.Contains("Есть право и едем вперед", output.ToString());
        Assert.Contains("Right и едем Вперед", output.ToString());
        var map = GameObject.Find("CameraMapGame").transform;
        var car = Player.transform;
        // The map camera matches the train exactly on x and z, and its yaw to three decimal
        // places; its height is not checked.
        Assert.True(map.position.x == car.position.x && map.position.z == car.position.z);
        Assert.Equal(car.eulerAngles.y, map.eulerAngles.y, 3);
    }

    [Fact]
    public void ReverseRunSwapsTheSidesAndTheBackMapTurnsTheStationCamera()
    {
        Global.reverse = true;
        LoadGame();
        // In reverse the sides flip: 22 sets right, 50 clears it, and 64 reached after going back
        // to 22 keeps it clear.
        Place(22);
        Assert.True(Global.right);
        Place(50);
        Assert.False(Global.right);
        Place(22);
        Place(64);
        Assert.False(Global.right);
        // With the Right object switched off, 50 sets right instead of clearing it.
        GameObject.Find("Right").SetActive(false);
        Place(50);
        Assert.True(Global.right);
        Place(23);
        Assert.True(Shown("MapBack") && !Shown("MapForw"));
        Place(75);
        Assert.Equal(GameObject.FindGameObjectWithTag("camstback").transform.position, Camera.main.transform.position);
        Place(66);
        Assert.True(Shown("MapForw") && !Shown("MapBack"));
    }

    [Fact]
    public void StationNamesSplitIntoLinesAndScoreTextsFaceTheCamera()
    {
        LoadGame();
        var info = GameObject.Find("Station0").GetComponent<StationInfo>();
        Assert.Equal("Station 0", info.GetName());
        info.nameSt2 = "Junction";
        Assert.Equal("Station 0\nJunction", info.GetName());
        var icon = new GameObject("IconName").AddComponent<IconStation>();
        icon.text = icon.gameObject.AddComponent<TextMesh>();
        // The backslash becomes a line break, and a trailing break is added.
        icon.SetName("North\\Gate");
        Assert.Equal("North\nGate\n", icon.text.text);
        var text = (GameObject)Object.Instantiate(Resources.Load("ScoreText", typeof(GameObject)), Scenes.OnLine(45, 5), Quaternion.identity);
        Do("wait 0.02");
        var toCamera = (Camera.main.transform.position - text.transform.position).normalized;
        // After one frame the score text must face the camera, with a dot product above 0.99.
        Assert.True(Vector3.Dot(text.transform.forward, toCamera) > 0.99f);
    }
}
