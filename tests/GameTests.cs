// The "Game" scene: the train is set up, driven and steered through the junction by typed commands.
// GamePlay holds what the Game tests share.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Count is the one instance helper because it reads the instance's output. The other helpers are
/// static and act on whatever scene is loaded, through GameObject.Find and the shared command
/// runner Do.
/// </summary>
public abstract class GamePlay : Play
{
    protected static GameObject Player => GameObject.Find("PLAYER");

    /// <summary>Loads "Game" with the wagon count (engine included) and Random seeded.</summary>
    protected static void LoadGame(int wagons = 3, int seed = 1)
    {
        // Written before Load so that the level setup run by Load reads this count. The entry
        // written is the one for the train selected at this moment, so TrainSelect has to be set
        // before LoadGame is called.
        Global.train[Global.TrainSelect].vagoncount = wagons;
        // Seeding before Load makes any random choice taken while the scene is built repeat from
        // run to run.
        UnityEngine.Random.InitState(seed);
        Load("Game");
    }

    /// <summary>The number in a text, such as "Score: 120" or "Speed: 35km/h".</summary>
    protected static int Number(string name) => int.Parse(Regex.Match(Text(name), @"-?\d+").Value);

    /// <summary>Where the object is along the line, in waypoints.</summary>
    protected static float Along(GameObject go)
    {
        var p = go.transform.position;
        // Atan2 gives the angle from the +x axis, between -π and π, and scaling by LinePoints / 2π
        // turns it into waypoints. A negative result is wrapped by adding LinePoints: a point on
        // the negative z axis gives -LinePoints/4, which becomes 3/4 of LinePoints. A train
        // passing the last waypoint therefore jumps back to values near 0.
        double a = Math.Atan2(p.z, p.x) * Scenes.LinePoints / (2 * Math.PI);
        return (float)(a < 0 ? a + Scenes.LinePoints : a);
    }

    /// <summary>How far the object stands off the line's circle.</summary>
    protected static float Off(GameObject go) => Math.Abs(go.transform.position.magnitude - Scenes.OnLine(0).magnitude);

    /// <summary>Puts the standing train's engine at the waypoint index and runs a frame, so triggers fire.</summary>
    protected static void Place(float index, float outward = 0)
    {
        Player.transform.position = Scenes.OnLine(index, outward);
        Do("wait 0.02");
    }

    /// <summary>
    /// Regex.Escape makes dots and parentheses in the text literal. The count covers everything
    /// printed so far, so it is a running total across the whole run.
    /// </summary>
    protected int Count(string printed) => Regex.Matches(output.ToString(), Regex.Escape(printed)).Count;

    /// <summary>Runs frames until the condition holds, at most the seconds given.</summary>
    protected static void WaitFor(Func<bool> done, float seconds)
    {
        // The condition is checked before each 0.1 s step, so nothing runs when it already holds;
        // 40 seconds gives about 400 steps. When time runs out the method returns quietly, and the
        // caller's asserts then fail.
        for (int n = (int)(seconds / 0.1f); n > 0 && !done(); n--) Do("wait 0.1");
    }
}

public class GameTests : GamePlay
{
    [Fact]
    public void LevelSetupBuildsTheSelectedTrainWithItsWagons()
    {
        // Set before LoadGame, because LoadGame writes the wagon count into the entry of whichever
        // train is selected at that moment.
        Global.TrainSelect = 2;
        LoadGame(wagons: 3);
        // Only the selected train's engine and model are shown.
        Assert.True(Shown("Engine2") && !Shown("Engine0"));
        Assert.True(Shown("Model2") && !Shown("Model0") && !Shown("Model1"));
        // The wagon count includes the engine, so 3 gives Wagon1 and Wagon2 but no Wagon3.
        // Followers start at 0, so they run from 0 to 2.
        Assert.True(Shown("Wagon2") && !Shown("Wagon3") && Shown("Follower2") && !Shown("Follower3"));
        // Along grows in the direction of travel, so the engine is ahead of wagon 1, and wagon 1
        // is ahead of wagon 2.
        Assert.True(Along(Player) > Along(GameObject.Find("Wagon1")) && Along(GameObject.Find("Wagon1")) > Along(GameObject.Find("Wagon2")));
        Assert.True(Shown("PointForw") && !Shown("PointBack"));
        Assert.True(Shown("Line1(Clone)") && Shown("Sky(Clone)"));
    }

    [Fact]
    public void WagonChainStopsAtTheWagonCountAndReverseTurnsThePoints()
    {
        // Two passes: 2 wagons with reverse off, then 5 with reverse on. One run so covers the
        // short chain, the full chain and both settings of the points.
        foreach (int wagons in new[] { 2, 5 })
        {
            Global.reverse = wagons == 5;
            LoadGame(wagons);
            // Wagons are numbered from 1 behind the engine, so with 2 wagons only Wagon1 exists.
            // Followers are numbered from 0, one for each car including the engine.
            for (int i = 1; i < 5; i++) Assert.Equal(i < wagons, Shown("Wagon" + i));
            for (int i = 0; i < 5; i++) Assert.Equal(i < wagons, Shown("Follower" + i));
            // The exit holds the last follower: Follower1 for 2 wagons, Follower4 for 5.
            Assert.Equal("Follower" + (wagons - 1), UnityEngine.Object.FindObjectOfType<Exit>().trainEnd.name);
            Assert.Equal(Global.reverse, Shown("PointBack"));
        }
    }

    [Fact]
    public void SavedWagonLevelsRaiseTheCapacityShown()
    {
        // After the Trainlist prefix the digits read wagon, then train. Trainlist10 and
        // Trainlist20 are wagons 1 and 2, and Trainlist11 names train 1.
        PlayerPrefs.SetInt("Trainlist10", 2);
        PlayerPrefs.SetInt("Trainlist20", 1);
        PlayerPrefs.SetInt("Trainlist11", 5); // train 1's: not read
        LoadGame(wagons: 3);
        // Trainlist00 (read when the first mission is chosen) 15, wagon 1 15 + 6, wagon 2 15 + 3.
        Assert.Equal("Capacity: 0 / 54", Text("Capacity"));
    }

    [Fact]
    public void SavedEngineAndBrakeStatsMakeTheTrainFasterAndBrakeHarder()
    {
        var speeds = new int[2];
        var runs = new float[2];
        var stops = new float[2];
        // Run 0 uses the default stats. Run 1 saves 5 into Svalue00 to Svalue02 before it loads,
        // so the saved values are the only difference between the two runs.
        for (int k = 0; k < 2; k++)
        {
            if (k == 1)
                for (int i = 0; i < 3; i++) PlayerPrefs.SetFloat("Svalue0" + i, 5);
            LoadGame();
            Do("slide AccelerationSlider 1.5", "wait 4");
            speeds[k] = Number("Speed");
            Do("wait 4");
            runs[k] = Along(Player);
            // -2.5 is the slider's bottom, the full brake. The speed left after 8 s is compared
            // between the runs, so harder brakes leave a lower number.
            Do("slide AccelerationSlider -2.5", "wait 8");
            stops[k] = Number("Speed");
        }
        // The messages print the speeds and the positions as whole waypoints, so a failure shows
        // both runs. runs[1] has to be more than one waypoint ahead.
        Assert.True(speeds[1] > speeds[0] && runs[1] > runs[0] + 1, string.Join(" ", speeds.Concat(runs.Select(r => (int)r))));
        Assert.True(stops[1] < stops[0], string.Join(" ", stops));
    }

    [Fact]
    public void AdsShowOnPauseAndAfterEvery180SecondsOfPlay()
    {
        LoadGame();
        // A single pause shows a single pause ad at once.
        Do("click Control PauseCall");
        Assert.Equal(1, Count("Ad: pause"));
        Do("wait 1", "click Control Resume");
        Time.timeScale = 10; // ten seconds of play a second of frames
        // With the time scale at 10, 17.9 s of frames is 179 s of play, just under 180, so no ad
        // yet. Another 0.2 s makes 181 s, which gives the first in-game ad, and 18 s more makes
        // 361 s, past 360, which gives the second.
        Do("wait 17.9");
        Assert.Equal(0, Count("Ad: ingame"));
        Do("wait 0.2");
        Assert.Equal(1, Count("Ad: ingame"));
        Do("wait 18");
        Assert.Equal(2, Count("Ad: ingame"));
    }

    [Fact]
    public void ThrottleDrivesTheTrainAlongTheLineAndFullBrakeStopsIt()
    {
        LoadGame();
        var sound = GameObject.Find("Train").GetComponent<AudioSource>();
        var cam = Camera.main;
        var car = Player.GetComponent<trainCar>();
        Do("slide AccelerationSlider 1.5", "wait 3");
        // Three seconds in, the running sound plays and the brake sound does not.
        Assert.True(car.audiost.isPlaying && !car.audiobrakes.isPlaying);
        int early = Number("Speed");
        Do("wait 6");
        // The early speed must be at least 1 and at least 10 below the speed six seconds later, so
        // the train is still gathering speed.
        Assert.InRange(early, 1, Number("Speed") - 10);
        // The engine starts at waypoint 40, as ReplayRestarts… asserts, so a value past 42 means
        // it moved forward. It also stays within 1 of the circle.
        Assert.True(Along(Player) > 42 && Off(Player) < 1);
        // At speed the camera's view widens past 95 and the train sound is loud and high.
        Assert.True(cam.fieldOfView > 95 && sound.volume > 0.9f && sound.pitch > 0.6f);
        Do("slide AccelerationSlider -2.5", "wait 25");
        // The position is taken once the train is stopped. It must not change over two more
        // seconds, so the train is held in place and is not just slow.
        float stopped = Along(Player);
        Do("wait 2");
        Assert.Equal("Speed: 0km/h", Text("Speed"));
        Assert.Equal(stopped, Along(Player));
        // Stopped, the view narrows back to about 60, the sound fades and the brakes are heard.
        Assert.True(cam.fieldOfView <= 60.5f && sound.volume < 0.2f && car.audiobrakes.isPlaying);
    }

    [Fact]
    public void OnlyTheSliderMinimumIsTheStopALightBrakeLetsTheTrainCreep()
    {
        LoadGame();
        // -2.4 lies just above the slider's bottom, so it is a light brake and not the stop.
        Do("slide AccelerationSlider 1.5", "wait 5", "slide AccelerationSlider -2.4");
        Assert.False(Control.Butt_stop);
        Do("wait 40");
        // After 40 s the speed settles at 2 km/h rather than 0, and the train is still moving.
        Assert.Equal("Speed: 2km/h", Text("Speed"));
        float creeping = Along(Player);
        Do("wait 2");
        Assert.True(Along(Player) > creeping);
        // Only the bottom value -2.5 sets Butt_stop and brings the speed to 0.
        Do("slide AccelerationSlider -2.5");
        Assert.True(Control.Butt_stop);
        Do("wait 20");
        Assert.Equal("Speed: 0km/h", Text("Speed"));
    }

    [Fact]
    public void ChooseArrowSendsTheTrainRoundTheBranchAndBackOntoTheLine()
    {
        LoadGame();
        GameObject.Find("Station0").SetActive(false); // the train runs past the station
        var bot = GameObject.Find("BotTrain");
        // The position of the bot's straight marker is recorded before the run, so its later move
        // can be measured.
        var straight = GameObject.Find("BotTrainStraight").transform.position;
        Do("slide AccelerationSlider 1.5");
        WaitFor(() => Shown("Arrow"), 40);
        // The arrow comes up while the engine is between waypoints 84 and 89.
        Assert.InRange(Along(Player), 84, 89);
        Assert.True(Along(bot) > 30 && Off(bot) < 2);
        // By then the straight marker has moved more than 100 along z.
        Assert.True(GameObject.Find("BotTrainStraight").transform.position.z > straight.z + 100);
        Do("click Control SetArrow true");
        // The chosen branch shows up in the output as "True : SetArrow".
        Assert.Contains("True : SetArrow", output.ToString());
        float off = 0;
        // Keeps the greatest distance from the circle while waiting for the engine to pass the
        // last waypoint and come round into 3..50. A value above 5 shows it took the branch and
        // not the main line.
        WaitFor(() => { off = Math.Max(off, Off(Player)); return Along(Player) is > 3 and < 50; }, 20);
        Assert.False(Shown("Arrow"));
        Assert.True(off > 5, "branch " + off);
        Do("wait 1");
        // One second later it is back on the circle, ahead of waypoint 4.
        Assert.True(Along(Player) > 4 && Off(Player) < 1);
    }

    [Fact]
    public void BotTrainGoesOnFromAWaypointWithOneWayOut()
    {
        LoadGame();
        var bot = GameObject.Find("BotTrain");
        var end = GameObject.Find("BranchEnd");
        // Each pass puts the bot on waypoint 41 and runs a frame, then puts it at the branch end
        // and runs another, ten times over.
        for (int n = 0; n < 10; n++)
        {
            bot.transform.position = Scenes.OnLine(41);
            Do("wait 0.02");
            bot.transform.position = end.transform.position;
            Do("wait 0.02");
        }
        // Passes only while nothing printed contains "Exception", so the check depends on errors
        // raised during frames reaching the output.
        Assert.DoesNotContain("Exception", output.ToString());
    }

    [Fact]
    public void ArrowShowsOnlyAfterTheForwardCMarkAndNoChoiceKeepsTheMainLine()
    {
        LoadGame();
        // Standing at 86 without having passed 84 shows no arrow. Going to 84 and then to 86 does,
        // so the mark lies between them and counts only when passed forward.
        Place(86);
        Assert.False(Shown("Arrow"));
        Place(84);
        Place(86);
        Assert.True(Shown("Arrow"));
        GameObject.Find("Station0").SetActive(false);
        // The engine is moved back to 40, so the drive reaches the junction with the arrow up and
        // no choice made.
        Player.transform.position = Scenes.OnLine(40);
        Do("slide AccelerationSlider 1.5");
        WaitFor(() => Along(Player) > 95, 40);
        float off = 0;
        // As in the branch case, the greatest distance from the circle is kept until the engine is
        // round into 5..50. A value under 1 means it stayed on the main line.
        WaitFor(() => { off = Math.Max(off, Off(Player)); return Along(Player) is > 5 and < 50; }, 10);
        Assert.True(off < 1 && Along(Player) is > 5 and < 50, "main line " + off);
    }

    [Fact]
    public void CabButtonsTurnTheCameraSoundTheHornPauseAndQuit()
    {
        LoadGame();
        var cam = Camera.main.transform;
        var cab = cam.localPosition;
        Do("click Control CameraButton");
        Assert.NotEqual(cab, cam.localPosition);
        // Four clicks in all bring the camera back to the cab position, so the button cycles
        // through four views.
        Do("click Control CameraButton", "click Control CameraButton", "click Control CameraButton");
        Assert.Equal(cab, cam.localPosition);
        Do("click Control TootButton");
        var speaker = GameObject.Find("Speaker").GetComponent<AudioSource>();
        // The horn sounds through the Speaker object's AudioSource, with the clip named horn.
        Assert.True(speaker.isPlaying && speaker.clip.name == "horn");
        Do("slide AccelerationSlider 1.5", "click Control PauseCall");
        float at = Along(Player);
        Do("wait 3");
        // Pause holds the train: 3 s later it has not moved, and only the pause screen shows.
        Assert.True(Shown("PauseScreen") && !Shown("GameScreen") && Along(Player) == at);
        Do("click Control Resume", "wait 3");
        // Resume brings the game screen back and the train moves on from where it stood.
        Assert.True(Shown("GameScreen") && !Shown("PauseScreen") && Along(Player) > at);
        Do("click Control QuitButton");
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void ReplayRestartsTheLevelWithTheSavedScoreAndTheDoorButtonUnloads()
    {
        // Saved before loading, so the level starts with a score of 300.
        PlayerPrefs.SetInt("Score", 300);
        LoadGame();
        Do("slide AccelerationSlider 1.5", "wait 5", "click Control ReplayButton");
        Assert.Equal("Game", Application.loadedLevelName);
        // Replay after 5 s of driving reloads Game. The engine is back at waypoint 40 and the
        // score shown is the saved 300 again.
        Assert.True(Along(Player) == 40 && Text("Score") == "Score: 300");
        Do("click Control OpenDoor", "wait 0.1");
        Assert.False(Shown("AccelerationSlider"));
        // The door button hides the throttle slider and deactivates the TrainObj of the last
        // wagon.
        Assert.False(GameObject.Find("Wagon2").GetComponent<trainCar>().TrainObj.activeSelf);
    }
}
