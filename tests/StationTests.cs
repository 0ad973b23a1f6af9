// The "Game" scene along the line: the signal, the speed-limit zone, the station gates and the
// station stop with its missions.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test loads the scene with LoadGame and then either drives the train through Do by sliding
/// AccelerationSlider and waiting, or calls Place with numbers that line up with the gates (Gate52,
/// Gate57, Gate62) and other points on the track. Assertions read the on-screen texts, the Visible
/// screen dump, or the live fields of SemaforManager, Train, MissionManager and Control. Some tests
/// write those fields directly, such as the signal timer or TimerMiss, to jump to a phase without
/// waiting through it.
/// </summary>
public class StationTests : GamePlay
{
    /// <summary>
    /// A gate counts as open only once its doorPositive leaf has turned past 45 degrees about x, so
    /// a gate still swinging reads as closed; this is why the gate tests wait 1.5 seconds after
    /// each Place.
    /// </summary>
    static bool Open(int gate) => GameObject.Find("Gate" + gate).GetComponent<StationDoor>().doorPositive.localEulerAngles.x > 45;

    static string Visible => Commands.Screen();

    [Fact]
    public void SignalAheadWarnsAndPassingItGreenCostsNothing()
    {
        PlayerPrefs.SetInt("Score", 1000);
        LoadGame();
        Do("slide AccelerationSlider 1.5", "wait 11");
        Assert.Contains("SemaforAtt: Signal ahead", Visible);
        // Two seconds on, the warning is gone and the score still reads 1000, so passing the green
        // signal charged nothing.
        Do("wait 2");
        Assert.DoesNotContain("Signal ahead", Visible);
        Assert.Equal("Score: 1000", Text("Score"));
    }

    [Fact]
    public void SignalTurnsRedAfterBlinkingThenGreenAndOnlyRedCosts50()
    {
        PlayerPrefs.SetInt("Score", 1000);
        LoadGame();
        var signal = Object.FindObjectOfType<SemaforManager>();
        Assert.InRange(signal.targTime1, 500, 799);
        // For example, a targTime1 of 600 gives a targTime2 of 1600.
        Assert.Equal(signal.targTime1 + 1000, signal.targTime2);
        // Putting the timer 100 before targTime2 lands in the blink: the texture is gray while
        // isGreen still holds, and two seconds later it is red.
        signal.timer = signal.targTime2 - 100;
        Do("wait 0.1");
        Assert.True(signal.mat.mainTexture.name == "gray" && signal.isGreen);
        Do("wait 2");
        Assert.True(signal.mat.mainTexture.name == "red" && !signal.isGreen);
        // Passing 43 and then 46 while the signal is red takes 50 off the score, so 1000 becomes
        // 950.
        Place(43);
        Place(46);
        Assert.Equal("Score: 950", Text("Score"));
        Assert.Equal("semafor  penalty", Text("Penalty"));
        // A timer just under targTime1 turns the signal green within 0.04 seconds, and passing it
        // again leaves 950.
        signal.timer = signal.targTime1 - 1;
        Do("wait 0.04");
        Assert.True(signal.mat.mainTexture.name == "green" && signal.isGreen);
        Place(40);
        Place(46);
        Assert.Equal("Score: 950", Text("Score"));
    }

    [Fact]
    public void SpeedLimitZoneShowsTheLimitAndChargesForSpeedingUntilItsEnd()
    {
        PlayerPrefs.SetInt("Score", 1000);
        LoadGame();
        // Speeding costs 100 on every 400th frame: start so that one falls after the five warning seconds.
        while (Time.frameCount % 400 != 250) Do("wait 0.02");
        Do("slide AccelerationSlider 1.5", "wait 14");
        // Substring(12) drops a fixed 12-character prefix and the "km/h" suffix is removed, so a
        // text ending in "50km/h" parses to 50.
        int limit = int.Parse(Text("SpeedLimit").Substring(12).Replace("km/h", ""));
        Assert.True(limit is 40 or 50 && GameObject.Find("SpeedLimitSign").GetComponent<Image>().enabled);
        // Once the limit holds, Speed shows a bare number such as "45km/h" with no prefix, and
        // exactly one 100 charge has been taken.
        Do("wait 6");
        Assert.Matches(@"^\d+km/h$", Text("Speed"));
        Assert.Equal("Score: 900", Text("Score"));
        Assert.Equal("speed limit penalty", Text("Penalty"));
        Do("wait 5");
        // Past 61 the zone has ended: the "Speed: " prefix returns and no further charge is taken.
        Assert.True(Along(Player) > 61 && Text("Speed").StartsWith("Speed: "));
        Assert.DoesNotContain("Speedlimit", Visible);
        Assert.Equal("Score: 900", Text("Score"));
    }

    [Fact]
    public void SpeedLimitHoldsAfterFiveBlinkingSecondsOnEachEntry()
    {
        LoadGame();
        var sign = GameObject.Find("SpeedLimitSign").GetComponent<Image>();
        Place(48);
        Assert.True(sign.enabled && Train.Instance.speedmax == 300);
        Place(60);
        Assert.True(!sign.enabled && Train.Instance.speedmax == 300);
        Assert.DoesNotContain("Speedlimit", Visible);
        // On re-entry the sign blinks (off at 1.5 seconds) and speedmax stays 300 for about five
        // seconds before the limit takes effect.
        Place(48);
        Assert.Contains("Speedlimit", Visible);
        Do("wait 1.5");
        Assert.False(sign.enabled);
        Do("wait 3");
        Assert.Equal(300, Train.Instance.speedmax);
        Do("wait 0.6");
        Assert.True(sign.enabled && Train.Instance.speedmax < 300);
    }

    [Fact]
    public void PassingGatesOpensThemAndTheFirstClosesWhenTheThirdOpens()
    {
        LoadGame();
        Do("slide AccelerationSlider 1.5", "wait 17");
        Assert.True(Open(52) && !Open(57) && !Open(62));
        Do("wait 7");
        Assert.True(!Open(52) && Open(57) && Open(62));
    }

    [Fact]
    public void GateQueueHoldsTwoAndSkipsAGateStillQueued()
    {
        LoadGame();
        Place(52);
        Place(57);
        // The second Place(52) is ignored because 52 is still queued, so gate 62 stays shut.
        Place(52);
        Do("wait 1.5");
        Assert.True(Open(52) && Open(57) && !Open(62));
        // With the queue full, reaching 62 leaves 52 open at once, and it shuts 1.5 seconds later.
        Place(62);
        Assert.True(Open(52));
        Do("wait 1.5");
        Assert.True(!Open(52) && Open(57) && Open(62));
        Place(52);
        Do("wait 1.5");
        Assert.True(Open(52) && !Open(57) && Open(62));
    }

    [Fact]
    public void TrainStopsAtTheStationIsPaidUnloadsAndTakesTheNextMission()
    {
        LoadGame(wagons: 3, seed: 2); // seen to leave an open mission whether or not the walker draws
        int cargo = MissionManager.Instance.CarriedgeCountS;
        // The train accelerates for 22 seconds and then brakes at -2.5, which stops it at the
        // station with the score still unpaid.
        Do("slide AccelerationSlider 1.5", "wait 22", "slide AccelerationSlider -2.5", "wait 15");
        Assert.True(Text("TimeLimit") == "Stop" && Text("Score") == "Score: 0");
        Do("wait 12");
        int reward = Number("Score");
        Assert.True(reward > 100 && Text("ScoreAdd") == "+" + reward && !Shown("AccelerationSlider"));
        // One text per wagon, from the last: a share of the reward where it carried cargo.
        var texts = Object.FindObjectsOfType<TextMesh>().Where(t => t.name == "White").Select(t => t.text);
        // Wagons are listed from 2 down to 1. With cargo 2 and a reward of 301, each shows "+150"
        // by integer division; a wagon past the cargo count shows "+0" and never divides.
        Assert.Equal(new[] { 2, 1 }.Select(i => i <= cargo ? "+" + reward / cargo : "+0"), texts);
        Do("wait 13");
        Assert.True(Shown("SelectScreen") && !Shown("GameScreen") && !Shown("ReturnButton"));
        var cells = MissionManager.Instance.MissList;
        // The chosen cell is the first mission whose cargo count, at most 2, fits the train.
        int k = cells.FindIndex(c => int.Parse(c.CountCargo.text) <= 2);
        int next = cells[k].Indexer;
        cargo = cells[k].countl;
        Do($"click Mission#{k + 1} OnClick", "click ReturnButton ActivateChoises", "click Control Resume", "click Control GenTrain", "wait 9");
        Assert.True(Shown("Station" + next) && !Shown("Station0"));
        Assert.Contains("White: GO", Visible);
        // Wagons 1 and 2 show their Full child exactly when their index is within the new
        // mission's cargo count.
        for (int i = 1; i < 3; i++)
            Assert.Equal(i <= cargo, InitScript.Instance.Trains[i].GetComponent<trainCar>().TrainObj.transform.FindChild("Full").gameObject.activeSelf);
        Do("slide AccelerationSlider 1.5", "wait 6");
        Assert.True(Along(Player) > 76 && Number("Speed") > 5);
    }

    [Fact]
    public void StationPaysOnlyOnceStoppedAndAnOvershootIsStoppedByTheLastCar()
    {
        LoadGame();
        Do("slide AccelerationSlider 1.5");
        WaitFor(() => Control.Stantion, 40);
        // Stantion is already set while the train is still above 30 km/h, and a second later
        // nothing has been paid yet.
        Assert.True(Text("TimeLimit") == "Stop" && Number("Speed") > 30);
        Do("wait 1");
        Assert.Equal("Score: 0", Text("Score"));
        WaitFor(() => Text("Speed") == "Speed: 0km/h", 10);
        Assert.True(Along(Player) > 77 && Number("Score") > 0 && !Shown("AccelerationSlider"));
        // The overshooting train comes to rest past 77, with Follower2, the last car, between 74
        // and 76.
        Assert.InRange(Along(GameObject.Find("Follower2")), 74, 76);
    }

    [Fact]
    public void MissionsNeedingMoreWagonsThanTheTrainHasAreBlocked()
    {
        LoadGame(wagons: 2);
        Do("click Control MissionCall");
        var cells = MissionManager.Instance.MissList;
        foreach (var c in cells)
            Assert.Equal(int.Parse(c.CountCargo.text) > 1, c.fon.sprite.name == "cell_blocked");
        int blocked = cells.FindIndex(c => c.countl > 1), open = cells.FindIndex(c => c.countl <= 1);
        Do($"click Mission#{blocked + 1} OnClick");
        // Clicking a blocked cell changes nothing: ReturnButton stays hidden and Station0 stays
        // shown.
        Assert.True(!Shown("ReturnButton") && Shown("Station0"));
        Do($"click Mission#{open + 1} OnClick");
        Assert.True(Shown("ReturnButton") && !Shown("Station0") && Shown("Station" + cells[open].Indexer));
        Assert.Equal("cell_selected", cells[open].fon.sprite.name);
    }

    [Fact]
    public void MissionTimerCountsDownAndRunningOutShowsTheTimeOutScreen()
    {
        LoadGame();
        Do("wait 0.1");
        Assert.Equal("166:38", Text("TimeLimit"));
        Control.Instance.TimerMiss = 65;
        Do("wait 0.1");
        // From 65, 0.1 seconds leaves 64.9, which is shown as "01:04", so the seconds are
        // truncated.
        Assert.Equal("01:04", Text("TimeLimit"));
        Control.Instance.TimerMiss = 0.05f;
        Do("wait 0.1");
        Assert.True(Shown("TimeFailScreen") && !Shown("PauseScreen") && !Shown("GameScreen"));
        Assert.True(Time.timeScale == 0 && Control.Instance.TimeLimit.text == "Time failed");
        // Play captures Console output, and this line checks that the time-out wrote "Ad: pause"
        // to it.
        Assert.Contains("Ad: pause", output.ToString());
    }
}
