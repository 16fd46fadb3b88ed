/*
 * Plays whole jobs of the game end to end. Each test starts the scene through the static Game
 * helper, sends the host's typed commands (touch, drag, release, wait, click), and checks
 * Game.Screen, the host's text dump of the screen, along with scene objects and saved prefs.
 * Game.Launch gives every run fresh prefs and cleared statics. The assembly attribute in Game.cs
 * turns off parallel tests because all of them share that static state.
 * ProgressIsKeptAcrossLaunches instead runs the built program as its own dotnet process, twice
 * over one prefs file, and pipes its commands through standard input.
 */
using System;
using System.Diagnostics;
using System.IO;
using Tween;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of the game, played through the scene the start program builds.
/// </summary>
public class JobTests
{
    [Fact]
    public void LaunchShowsReadyScreenWhileCarDrivesIn()
    {
        // Game.Launch writes this string as the prefs file after turning spaces into line breaks,
        // so several key=value pairs can be passed in one string.
        Game.Launch("Player_Gold=1500");
        Assert.Contains("state: Ready", Game.Screen);
        Assert.Contains("MainUI/lblLevel: 关卡1", Game.Screen);
        // 1500 is shown shortened to ￥1.50K, the same rule GoldIsShortenedWithUnits checks.
        Assert.Contains("MainUI/GroupGold/lblGold: ￥1.50K", Game.Screen);
        Assert.Contains("MainUI/btnStart [button]", Game.Screen);
        Assert.Contains("MainUI/picFinger [image]", Game.Screen);
        Assert.Contains("player: not on the map, boxes 0/10", Game.Screen);
        // Boxes start at scale zero and only reach full scale once the car has driven in, as
        // checked after the 1.5 s wait below.
        Assert.Equal(Vector3.zero, Game.Box(0).localScale);
        AudioSource music = GameObject.Find("SoundManager").GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal("BGM", music.clip.name);

        Game.Do("wait 1.5");
        // After 1.5 s the car has stopped at (-1.5, 0, 0) and the player stands at the origin;
        // ReachCar and CarCountsOnlyAfterWalkingAway rely on these positions.
        Assert.Equal(new Vector3(-1.5f, 0, 0), GameManager.instance.PlayerCar.position);
        Assert.Contains("player: (0.00, 0.00, 0.00) out of its box", Game.Screen);
        Assert.Equal(Vector3.one, Game.Box(0).localScale);
        Assert.Equal(50, GameManager.instance._camera.fieldOfView, 3);
    }

    [Fact]
    public void StartButtonStartsPlaying()
    {
        Game.Play();
        Assert.Contains("state: Gameing", Game.Screen);
        Assert.Contains("MainUI/btnRestart [button]", Game.Screen);
        Assert.DoesNotContain("btnStart", Game.Screen);
        Assert.DoesNotContain("lblGold", Game.Screen);
    }

    [Fact]
    public void DraggingSteersAndLiftingHidesUnderTheBox()
    {
        Game.Play();
        // Steering follows the drag's offset from the touch point. Here the offset is 200 px up
        // the screen, and the player moves along +x by about 2 in 1 s.
        Game.Do("touch 540 500", "drag 540 700", "wait 1");
        Vector3 p = Game.Player.transform.position;
        Assert.InRange(p.x, 1.9f, 2.2f);
        Assert.Equal(0, p.z, 3);
        Assert.Contains("out of its box, running", Game.Screen);

        // An offset of 200 px to the right moves along −z instead, about 1 in 0.5 s, so the speed
        // is the same 2 units per second.
        Game.Do("drag 740 500", "wait 0.5");
        Assert.InRange(Game.Player.transform.position.z, p.z - 1.1f, p.z - 0.9f);
        // Releasing hides the player under its box: the actor is switched off and the position
        // stays fixed through the next second.
        Game.Do("release");
        Assert.Contains("hidden under the box, standing", Game.Screen);
        Assert.False(Game.Player.actor.gameObject.activeSelf);
        p = Game.Player.transform.position;
        Game.Do("wait 1");
        Assert.Equal(p, Game.Player.transform.position);
    }

    [Fact]
    public void WalkingThroughBoxesCollectsThem()
    {
        Game.Play();
        // Game.Output captures the console, where the vibration is printed as "[Vibrator] 100 ms".
        string output = Game.Output(() => Game.Do("touch 540 500", "drag 540 700", "wait 1"));
        Assert.Contains("boxes 1/10", Game.Screen);
        Assert.Contains("[Vibrator] 100 ms", output);
        // One box out of 10 fills the progress slider to 0.1.
        Assert.Equal(0.1f, Game.Ui("MainUI/picSlider/picSliderValue").GetComponent<Image>().fillAmount);
        Assert.Contains("MainUI/GroupReward/lblReward: " + Game.Level.Gold.GoldToString(), Game.Screen);
        Assert.Contains("GoldItem(Clone): +" + Game.Level.Gold.GoldToString(), Game.Screen);
        // A second AudioSource is present once the box is picked up.
        Assert.Equal(2, GameObject.Find("SoundManager").GetComponents<AudioSource>().Length);

        Game.Do("wait 2");
        Assert.Contains("boxes 5/10", Game.Screen);
        Assert.Contains("picStar1/picStar [image]", Game.Screen);
        Assert.DoesNotContain("picStar2/picStar", Game.Screen);
        // A collected box stays near the player, with x above player.x − 0.5, and is shrunk to
        // half scale.
        Assert.True(Game.Box(0).position.x > Game.Player.transform.position.x - 0.5f);
        Assert.Equal(Vector3.one * 0.5f, Game.Box(0).localScale);

        Game.Do("release", "wait 1.1");
        Assert.DoesNotContain("GoldItem", Game.Screen);
    }

    [Fact]
    public void WallsStopThePlayerAndBlockSight()
    {
        Game.Play();
        // The drag offset is up and to the left. After 5 s the player is pinned against walls, and
        // it stays there for another second, inside x < 6.5 and z < 6.5.
        Game.Do("touch 540 500", "drag 340 700", "wait 5");
        Vector3 p = Game.Player.transform.position;
        Game.Do("wait 1");
        Assert.Equal(p, Game.Player.transform.position);
        Assert.True(p.x < 6.5f && p.z < 6.5f);

        Game.Guard.transform.position = new Vector3(9, 0.3f, 8);
        Game.Guard.transform.eulerAngles = new Vector3(0, 270, 0);
        // At (5, 0, 6.2) the player is about 4.4 from the guard and about 24° off its facing
        // (270°, looking along −x). That is well inside range 5 and the 60 cone, so a wall must be
        // what blocks sight. At (5, 0, 8), straight ahead, the player is seen.
        Game.Player.transform.position = new Vector3(5, 0, 6.2f);
        Assert.False(Game.Guard.CheckPlayerIsRange(60, 5));
        Game.Player.transform.position = new Vector3(5, 0, 8);
        Assert.True(Game.Guard.CheckPlayerIsRange(60, 5));
    }

    [Fact]
    public void GuardsPatrolTheirPathWithAVisionCone()
    {
        Game.Launch();
        LineRenderer line = Game.Guard.line;
        // More than four points for a path whose ends are (2,0.3,8) and (10,0.3,11) shows that
        // corners are cut into extra points, as in PathsCutCornersAndKeepShortSegments.
        Assert.True(line.positionCount > 4);
        Assert.Equal(new Vector3(2, 0.3f, 8), line.GetPosition(0));
        Assert.Equal(new Vector3(10, 0.3f, 11), line.GetPosition(line.positionCount - 1));
        Assert.Equal(line.GetPosition(0), Game.Guard.transform.position);

        Game.Do("click MainUI/btnStart", "wait 4");
        Assert.Contains("patrols", Game.Screen);
        float x = Game.Guard.transform.position.x;
        Assert.True(x > 6 && x < 10);
        Game.Do("wait 3.5");
        Assert.Contains("waits", Game.Screen);
        Assert.Equal(new Vector3(10, 0.3f, 11), Game.Guard.transform.position);

        Game.Guard.transform.position = new Vector3(4, 0.3f, 7);
        Game.Guard.transform.eulerAngles = new Vector3(0, 90, 0);
        // One 0.02 s frame is enough to rebuild the cone from the moved guard.
        Game.Do("wait 0.02");
        Mesh cone = GameObject.Find("QueueItemRoot").GetComponentInChildren<SectorDetect>().GetComponent<MeshFilter>().sharedMesh;
        // The cone mesh has 61 vertices. Vertex 1 reaches the full range of 5, while vertex 31
        // stops at about 1.5, so the outline is cut short in some directions.
        Assert.Equal(61, cone.vertices.Length);
        Assert.InRange(cone.vertices[31].magnitude, 1.4f, 1.6f);
        Assert.InRange(cone.vertices[1].magnitude, 4.9f, 5.1f);
        Game.Do("wait 1.5");
        // The same Mesh object is still in use after 1.5 s; the cone is updated in place rather
        // than replaced.
        Assert.Same(cone, GameObject.Find("QueueItemRoot").GetComponentInChildren<SectorDetect>().GetComponent<MeshFilter>().sharedMesh);
        Assert.Contains("patrols", Game.Screen);
        Assert.True(Game.Guard.transform.position.z > 7.5f);
    }

    [Fact]
    public void SpottedPlayerIsChasedAndCaught()
    {
        Game.Play();
        // The left offset walks the player along +z for 4 s. Dragging back to the touch point
        // leaves no offset.
        Game.Do("touch 540 500", "drag 340 500", "wait 4", "drag 540 500");
        // The player is stepped one 0.02 s frame at a time, up to 1500 frames (30 s), until the
        // guard turns alerted.
        for (int i = 0; i < 1500 && !Game.Screen.Contains("alerted"); i++)
        {
            Game.Do("wait 0.02");
        }
        Assert.Contains("alerted", Game.Screen);
        Assert.True(Game.Player.IsFind);
        Vector3 p = Game.Guard.transform.position;
        // After spotting, the guard stands still for at least 0.8 s. It is chasing with its
        // NavMesh agent by 1.4 s.
        Game.Do("wait 0.8");
        Assert.Equal(p, Game.Guard.transform.position);
        Game.Do("wait 0.6");
        Assert.Contains("chases", Game.Screen);
        Assert.True(Game.Guard.agent.enabled);

        Game.Do("wait 2");
        Assert.Contains("state: GameEnd", Game.Screen);
        Assert.Contains("MainUI/GroupResult/zhua [image]", Game.Screen);
        Assert.True(GameManager.instance.PoliceCar.gameObject.activeSelf);
        Game.Do("wait 1.6");
        // The police car is shown as soon as the player is caught, and it ends at (8, 0, −4) 1.6 s
        // later.
        Assert.Equal(new Vector3(8, 0, -4), GameManager.instance.PoliceCar.transform.position);
        Assert.Contains("ResultUI/Fail/GroupTitle/lblText: 你被抓了", Game.Screen);
        Assert.DoesNotContain("MainUI", Game.Screen);
    }

    [Fact]
    public void BackInTheCarWinsWithRatingAndGold()
    {
        Game.Play("Player_Gold=100");
        // The player walks +x for 5.5 s, then along −x back to the car. The second wait covers the
        // return, the exit drive and the result.
        Game.Do("touch 540 500", "drag 540 700", "wait 5.5", "drag 540 300", "wait 5.8");
        Assert.Contains("boxes 10/10", Game.Screen);
        Assert.Contains("state: GameEnd", Game.Screen);
        Assert.Contains("MainUI/GroupResult/wanmei [image]", Game.Screen);
        Assert.Contains("player: not on the map", Game.Screen);
        Game.Do("wait 1.6");
        Assert.Equal(new Vector3(-25, 0, 0), GameManager.instance.PlayerCar.position);
        double gold = Game.Level.Gold;
        Assert.Contains("ResultUI/Complete/GroupTitle/lblText: 完美", Game.Screen);
        Assert.Contains("ResultUI/Complete/lblGold: " + gold.GoldToString(), Game.Screen);
        Assert.Contains("GroupStar/picStar3/star [image]", Game.Screen);
        Assert.Matches("btnVideo/Text: [2-7]倍领取", Game.Screen);
        // Win gold is added to the 100 from prefs and saved right away as a string under
        // Player_Gold.
        Assert.Equal(100 + gold, GameManager.instance.Gold);
        Assert.Equal((100 + gold).ToString(), PlayerPrefs.GetString("Player_Gold"));
    }

    [Fact]
    public void WinScreenButtonsRewardAndGoOn()
    {
        Game.ReachCar(10);
        double level = Game.Level.Gold;
        // The multiplier is the first character of the video button's label, which the earlier
        // test matched as a single digit 2–7.
        int m = int.Parse(Game.Ui("ResultUI/Complete/btnVideo/Text").GetComponent<Text>().text.Substring(0, 1));
        Game.Do("click ResultUI/Complete/btnVideo");
        // Launch started from empty prefs, so the total is exactly the level's gold times the
        // multiplier.
        Assert.Equal(level * m, GameManager.instance.Gold);
        Assert.DoesNotContain("btnVideo", Game.Screen);

        Game.Do("click ResultUI/Complete/btnNext");
        Assert.Contains("state: Ready", Game.Screen);
        Assert.Contains("MainUI/lblLevel: 关卡2", Game.Screen);
        Assert.Equal(2, PlayerPrefs.GetInt("CurLevelId"));
    }

    [Fact]
    public void FailScreenButtonsRestartOrJumpThroughAnAd()
    {
        // One box out of 10 is below the five needed to win, so the fail screen is shown.
        Game.ReachCar(1);
        Assert.Contains("ResultUI/Fail/GroupTitle/lblText: 真遗憾", Game.Screen);
        Game.Do("click ResultUI/Fail/btnJump");
        Assert.Contains("MainUI/lblLevel: 关卡2", Game.Screen);
        Assert.Equal(2, PlayerPrefs.GetInt("CurLevelId"));

        // ReachCar relaunches with empty prefs, so this run is back on level 1. With ads switched
        // off, the jump button is not offered.
        Game.WithSetting("ANDROID_AD_ENABLED", "false", () => Game.ReachCar(1));
        Assert.DoesNotContain("btnJump", Game.Screen);
        Game.Do("click ResultUI/Fail/btnRestart");
        Assert.Contains("state: Ready", Game.Screen);
        Assert.Contains("MainUI/lblLevel: 关卡1", Game.Screen);
    }

    [Fact]
    public void RestartWhilePlayingResetsTheLevel()
    {
        Game.Play();
        LevelItem first = Game.Level;
        Game.Do("touch 540 500", "drag 540 700", "wait 2", "click MainUI/btnRestart");
        Assert.Contains("state: Ready", Game.Screen);
        Assert.Contains("player: not on the map, boxes 0/10", Game.Screen);
        // A destroyed Unity object compares equal to null, so this shows the old level object was
        // destroyed, not reused.
        Assert.True(first == null);
        Assert.Equal(Vector3.zero, Game.Player.transform.position);
        Assert.Equal(0, Game.Level.Progress);
        Game.Do("wait 1.5", "click MainUI/btnStart");
        Assert.Contains("state: Gameing", Game.Screen);
        // Only one vision cone is left after a restart; the old level's cone does not stay in
        // QueueItemRoot.
        Assert.Single(GameObject.Find("QueueItemRoot").GetComponentsInChildren<SectorDetect>());
    }

    [Fact]
    public void SettingsPanelTogglesSoundAndVibration()
    {
        Game.Play();
        Game.Do("click MainUI/btnSetting");
        Assert.Contains("btnSetting/GroupSetting/btnS/on [image]", Game.Screen);
        Game.Do("click MainUI/btnSetting/GroupSetting/btnS", "click MainUI/btnSetting/GroupSetting/btnV");
        Assert.Contains("btnS/off [image]", Game.Screen);
        Assert.Contains("btnV/off [image]", Game.Screen);
        Assert.False(GameObject.Find("SoundManager").GetComponent<AudioSource>().isPlaying);
        // Both keys default to 1 here, so a sum of 0 means both were saved as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("SoundKey", 1) + PlayerPrefs.GetInt("VibrateKey", 1));
        string output = Game.Output(() => Game.Do("touch 540 500", "drag 540 700", "wait 1"));
        Assert.Contains("boxes 1/10", Game.Screen);
        Assert.DoesNotContain("Vibrator", output);

        // Closing the panel animates. It is still listed 0.1 s after the click and is gone by 0.3
        // s.
        Game.Do("click MainUI/btnSetting", "wait 0.1");
        Assert.Contains("GroupSetting", Game.Screen);
        Game.Do("wait 0.2");
        Assert.DoesNotContain("GroupSetting", Game.Screen);
        Game.Do("click MainUI/btnSetting/GroupSetting/btnS");
        // Clicking a button that is hidden gives the host's "no button shown" reply.
        Assert.Contains("no button shown", Game.Screen);
    }

    [Fact]
    public void ProgressIsKeptAcrossLaunches()
    {
        string prefs = Path.GetTempFileName();
        // First process: wins level 1 with the same drags as BackInTheCarWinsWithRatingAndGold,
        // goes to the next level and turns sound and vibration off. All of this is saved into the
        // prefs file the second process reads.
        Launch(prefs, "wait 1.5\nclick MainUI/btnStart\ntouch 540 500\ndrag 540 700\nwait 5.5\ndrag 540 300\nwait 8\n"
            + "click ResultUI/Complete/btnNext\nclick MainUI/btnSetting\nclick MainUI/btnSetting/GroupSetting/btnS\nclick MainUI/btnSetting/GroupSetting/btnV\n");
        string screen = Launch(prefs, "click MainUI/btnSetting\n");
        Assert.Contains("MainUI/lblLevel: 关卡2", screen);
        Assert.Matches("lblGold: ￥[1-9]", screen);
        Assert.Contains("btnS/off [image]", screen);
        Assert.Contains("btnV/off [image]", screen);
    }

    static string Launch(string prefs, string commands)
    {
        // Runs the built game assembly with dotnet, as its own process, with a given prefs file.
        // It returns all the text the process writes.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(Scene).Assembly.Location)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["PLAYERPREFS_FILE"] = prefs;
        using (Process process = Process.Start(start))
        {
            process.StandardInput.Write(commands);
            // Closing stdin ends the program's command input. Standard output is read to the end
            // before WaitForExit, so a full output pipe cannot block the child.
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }

    [Fact]
    public void ButtonPressFeedbackFollowsThePointer()
    {
        Game.Launch();
        Transform button = Game.Ui("MainUI/btnStart");
        Transform label = button.Find("Text");
        EventTrigger trigger = button.GetComponent<EventTrigger>();
        // Calls the EventTrigger directly, not through the host. Pointer down shifts only the
        // label, by (0, −2, 0), and leaves the button in place.
        trigger.OnPointerDown(new PointerEventData());
        Assert.Equal(new Vector3(0, -2, 0), label.localPosition);
        Assert.Equal(Vector3.zero, button.localPosition);
        trigger.OnPointerUp(new PointerEventData());
        Assert.Equal(Vector3.zero, label.localPosition);

        button.GetComponent<Button>().interactable = false;
        // With the button not interactable, pointer down no longer moves the label.
        trigger.OnPointerDown(new PointerEventData());
        Assert.Equal(Vector3.zero, label.localPosition);
    }
}
