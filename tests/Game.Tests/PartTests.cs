/*
 * Checks each building block on its own: tween components, coroutine tasks, resource and pool
 * managers, the SDK wrapper, UI views, gold formatting, path and screen tools, plus the level
 * rules the jobs rely on. Most tests call Game.Launch first, so the scene's singletons, pools and
 * roots exist. Timing is advanced with Engine.Run, and durations are checked with small margins
 * for frame steps. Make builds a bare UI object and lets a test set fields before the component is
 * enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tween;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The game's parts (tweens, tasks, resources, pool, SDK, views, tools) and the rules the jobs
/// rest on.
/// </summary>
public class PartTests
{
    /// <summary>
    /// The object is kept inactive while the inspector callback sets fields. That way enable-time
    /// behaviour, such as TriggerType.OnEnable, sees the set values when SetActive(true) runs. The
    /// Image is added first so color tweens find a graphic.
    /// </summary>
    static T Make<T>(Action<T> inspector) where T : Component
    {
        GameObject go = new GameObject("test", typeof(RectTransform));
        go.SetActive(false);
        go.AddComponent<Image>();
        T component = go.AddComponent<T>();
        inspector(component);
        go.SetActive(true);
        return component;
    }

    [Fact]
    public void TweenComponentsPlayTheirValues()
    {
        Game.Launch();
        TweenPosition move = Make<TweenPosition>(t =>
        {
            t.TriggerType = TriggerType.OnEnable;
            t.to = new Vector3(2, 0, 0);
            t.delay = 0.5f;
        });
        // With a 0.5 s delay and the default 1 s duration, x is about 0 at 0.5 s, about 1 (halfway
        // to 2) at 1.0 s, and exactly 2 with playing stopped by 1.52 s.
        Engine.Run(0.5f);
        Assert.InRange(move.transform.localPosition.x, 0, 0.05f);
        Engine.Run(0.5f);
        Assert.InRange(move.transform.localPosition.x, 0.9f, 1.1f);
        Engine.Run(0.52f);
        Assert.Equal(new Vector3(2, 0, 0), move.transform.localPosition);
        Assert.False(move.IsPlaying);

        bool done = false;
        TweenColor color = Make<TweenColor>(t => t.to = new Color(1, 0, 0));
        color.PlayForward(() => done = true);
        Engine.Run(1.02f);
        Assert.True(done);
        Assert.Equal(new Color(1, 0, 0), color.GetComponent<Image>().color);

        TweenRotation turn = Make<TweenRotation>(t =>
        {
            t.to = new Vector3(0, 90, 0);
            t.isUseAnimationCurve = true;
            // The curve keys (0,0), (0.5,1), (1,1) put the tween at its end value halfway through.
            // So after 0.5 s the angle is already about 90.
            t.AnimationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 1));
        });
        turn.PlayForward();
        Engine.Run(0.5f);
        Assert.InRange(turn.transform.localEulerAngles.y, 88, 90.1f);
        turn.PlayBackwards();
        Engine.Run(0.3f);
        // OnPause freezes the angle part-way back. OnContinue resumes, and 1 s later the angle is
        // back at the start, 0.
        turn.OnPause();
        float y = turn.transform.localEulerAngles.y;
        Engine.Run(0.5f);
        Assert.Equal(y, turn.transform.localEulerAngles.y);
        Assert.InRange(y, 1, 89);
        turn.OnContinue();
        Engine.Run(1);
        Assert.Equal(0, turn.transform.localEulerAngles.y, 1);
        turn.transform.localEulerAngles = new Vector3(0, 30, 0);
        // OnReset puts the rotation back at its from value, 0, even after it was set to 30 by
        // hand.
        turn.OnReset();
        Assert.Equal(0, turn.transform.localEulerAngles.y, 1);
    }

    [Theory]
    [InlineData(PlayStyle.Once, 2, 2, false)]
    [InlineData(PlayStyle.Loop, 1.75, 1.25, true)]
    [InlineData(PlayStyle.PingPong, 1.25, 1.25, true)]
    public void PlayStylesLoopOrComeBack(PlayStyle style, float first, float second, bool playing)
    {
        Game.Launch();
        TweenScale scale = Make<TweenScale>(t =>
        {
            t.PlayStyle = style;
            t.to = Vector3.one * 2;
        });
        scale.PlayForward();
        Engine.Run(1.75f);
        Assert.InRange(scale.transform.localScale.x, first - 0.05f, first + 0.05f);
        Engine.Run(0.5f);
        Assert.InRange(scale.transform.localScale.x, second - 0.05f, second + 0.05f);
        Assert.Equal(playing, scale.IsPlaying);
    }

    [Fact]
    public void SpeedBasedTweenReadsDurationAsSpeedAndStopDoesNotComplete()
    {
        Game.Launch();
        bool done = false;
        TweenPosition move = Make<TweenPosition>(t =>
        {
            t.to = new Vector3(10, 0, 0);
            // With isSpeedBased, duration 2 is read as 2 units per second. So 10 units take 5 s:
            // the tween is not done at 4.9 s and is done by 5.04 s.
            t.duration = 2;
            t.isSpeedBased = true;
        });
        move.PlayForward(() => done = true);
        Engine.Run(4.9f);
        Assert.False(done);
        Engine.Run(0.14f);
        Assert.True(done);

        done = false;
        move.PlayBackwards(() => done = true);
        Engine.Run(1);
        // Going backwards for 1 s covers 2 units, leaving x near 8. OnStop then halts there and
        // never calls the completion callback.
        move.OnStop();
        Engine.Run(5);
        Assert.False(done);
        Assert.InRange(move.transform.localPosition.x, 7.5f, 8.5f);
    }

    /// <summary>
    /// Logs 0, 1 and 2, one entry each time the coroutine is resumed. It yields three times.
    /// </summary>
    static IEnumerator Count(List<int> log)
    {
        for (int i = 0; i < 3; i++)
        {
            log.Add(i);
            yield return null;
        }
    }

    [Fact]
    public void TasksRunPauseStopAndReportHowTheyFinished()
    {
        Game.Launch();
        List<int> log = new List<int>();
        List<bool> finished = new List<bool>();
        // The false argument means the task is created without starting. The 0.1 s run below logs
        // nothing.
        Task task = new Task(Count(log), false);
        task.Finished += finished.Add;
        Engine.Run(0.1f);
        Assert.Empty(log);

        // Start runs the first step at once, before any frame.
        task.Start();
        Assert.Equal(new[] { 0 }, log);
        task.Pause();
        Engine.Run(0.1f);
        // A paused task still counts as Running.
        Assert.True(task.Paused && task.Running);
        Assert.Single(log);
        task.Unpause();
        Engine.Run(0.1f);
        Assert.Equal(new[] { 0, 1, 2 }, log);
        // Finished gets false when the coroutine ends by itself.
        Assert.Equal(new[] { false }, finished);
        Assert.False(task.Running);

        log.Clear();
        TaskManager.TaskState state = TaskManager.CreateTask(Count(log), true);
        state.Finished += finished.Add;
        // Stop after the first step (which ran when the task was created) leaves only 0 logged,
        // and Finished gets true.
        state.Stop();
        Engine.Run(0.1f);
        Assert.Equal(new[] { 0 }, log);
        Assert.Equal(new[] { false, true }, finished);

        log.Clear();
        // Without the second argument the task starts at once and runs its first step straight
        // away.
        new Task(Count(log));
        Assert.Equal(new[] { 0 }, log);
        Engine.Run(0.1f);
        Assert.Equal(new[] { 0, 1, 2 }, log);
    }

    [Fact]
    public void ResourcesAreLoadedOnceByNameAndInstantiated()
    {
        Game.Launch();
        GameObject prefab = ResourcesManager.Load("SectorDetect", "");
        Sprite circular = ResourcesManager.GetSprite("circular");
        Resources.Add("circular", new Sprite());
        Assert.Same(circular, ResourcesManager.GetSprite("circular"));
        // Loads are cached by name only: the same prefab comes back for another path. A sprite
        // Resources gains later does not replace the cached one.
        Assert.Same(prefab, ResourcesManager.Load("SectorDetect", "other/"));
        Assert.Null(ResourcesManager.Load<AudioClip>("missing", ""));
        Resources.Add("missing", new AudioClip());
        // A name that failed to load keeps giving null, even after Resources gains a clip of that
        // name.
        Assert.Null(ResourcesManager.Load<AudioClip>("missing", ""));

        Text text = ResourcesManager.Instantiate<Text>("GoldItem", "");
        Assert.NotSame(Resources.Load<Text>("GoldItem"), text);
        Assert.True(text.gameObject.activeInHierarchy);
        // Instantiate returns an active copy, not the loaded prefab. The copy's TweenScale starts
        // from half scale.
        Assert.Equal(Vector3.one * 0.5f, text.GetComponent<TweenScale>().from);

        List<float> progress = new List<float>();
        AudioClip loaded = null;
        SingleBase<ResourcesManager>.getInstance.LoadAsync<AudioClip>("BGM", "", progress.Add, clip => loaded = clip);
        Engine.Run(0.1f);
        // LoadAsync reports progress 0 and then 0.5 before handing over the clip.
        Assert.Equal(new[] { 0f, 0.5f }, progress);
        Assert.Equal("BGM", loaded.name);
    }

    [Fact]
    public void PoolReusesTheOldestFreeObject()
    {
        Game.Launch();
        Text a = PoolManager.Spawn<Text>("GoldItem", "", new Vector3(1, 2, 3));
        Text b = PoolManager.Spawn<Text>("GoldItem", "", Vector3.zero);
        Text c = PoolManager.Spawn<Text>("GoldItem", "", Vector3.zero);
        Assert.Equal(new Vector3(1, 2, 3), a.transform.position);
        // Spawned objects are placed under QueueItemRoot at the given position. Despawned ones are
        // switched off and moved under PoolItemRoot.
        Assert.Equal("QueueItemRoot", a.transform.parent.name);
        PoolManager.Despawn(b.gameObject);
        PoolManager.Despawn(a.gameObject);
        Assert.False(a.gameObject.activeSelf);
        Assert.Equal("PoolItemRoot", a.transform.parent.name);
        // b was despawned before a, so b is handed out first: free objects are reused oldest
        // first.
        Assert.Same(b, PoolManager.Spawn<Text>("GoldItem", "", Vector3.zero));
        Assert.Same(a, PoolManager.Spawn<Text>("GoldItem", "", Vector3.zero));
        Assert.True(a.gameObject.activeSelf);

        PoolManager.DespawnAll("GoldItem");
        Assert.False(a.gameObject.activeSelf || b.gameObject.activeSelf || c.gameObject.activeSelf);
        // A name with no resource throws a plain Exception whose message ends with that name.
        Exception e = Assert.Throws<Exception>(() => PoolManager.Spawn<Text>("Nothing", "", Vector3.zero));
        Assert.Equal("对象池加载不到资源Nothing", e.Message);
    }

    [Fact]
    public void SdkShowsVideosAndLogsEvents()
    {
        Game.Launch();
        int rewards = 0;
        // The reward callback runs once, and both the click and the complete events are logged.
        string output = Game.Output(() => SDKManager.ShowVideo(ADTrigger.GameEnd, () => rewards++));
        Assert.Equal(1, rewards);
        Assert.Contains("[Event] GameEnd_Click", output);
        Assert.Contains("[Event] GameEnd_Complete", output);
        // With ANDROID_AD_RESULT set to 2, the video fails: no reward, and the fail event is
        // logged.
        Game.WithSetting("ANDROID_AD_RESULT", "2", () => output = Game.Output(() => SDKManager.ShowVideo(ADTrigger.GameEnd, () => rewards++)));
        Assert.Equal(1, rewards);
        Assert.Contains("[Event] GameEnd_Fail", output);

        // ShowInsertVideo prints nothing by default. With true, it logs InsertVideo_Complete.
        Assert.Empty(Game.Output(() => SDKManager.ShowInsertVideo()));
        Assert.Contains("InsertVideo_Complete", Game.Output(() => SDKManager.ShowInsertVideo(true)));
        Assert.True(SDKManager.IsEnabledAd(ADTrigger.Jump));
        Game.WithSetting("ANDROID_AD_ENABLED", "false", () => Assert.False(SDKManager.IsEnabledAd(ADTrigger.Jump)));

        Assert.Contains("[Event] Level 3", Game.Output(() => SDKManager.LogEvent("Level", "3")));
        // The second gold parameter replaces the first, so the logged map holds gold=20.
        output = Game.Output(() => SDKManager.LogEvent("Win", new LogEventParams("gold", "10"), new LogEventParams("level", "2"), new LogEventParams("gold", "20")));
        Assert.Contains("[Event] Win {gold=20, level=2}", output);
    }

    [Fact]
    public void AdCallbackCountsOnlyResultZeroAsWatched()
    {
        Game.Launch();
        List<bool> results = new List<bool>();
        LorbetraSdkUtil sdk = LorbetraSdkUtil.GetInstance();
        // The listener for "Pos" gets one bool per callback in this test, in the order the
        // assertion lists.
        sdk.CreateAd("Pos", results.Add);
        sdk.OnAdCallback("Pos|2");
        sdk.OnAdCallback("Pos");
        sdk.OnAdCallback("Other|0");
        Assert.Equal(new[] { true, false, true }, results);
    }

    [Fact]
    public void ViewsOpenCloseAndSubscribeOnce()
    {
        Game.Launch();
        MainUI main = UIManager.Instance.GetView<MainUI>();
        UIManager.Instance.Close<MainUI>();
        Assert.False(main.gameObject.activeSelf);
        // Open returns the cached view instead of creating another one.
        Assert.Same(main, UIManager.Instance.Open<MainUI>());
        UIManager.Instance.Close<MainUI>();
        UIManager.Instance.Open<MainUI>();
        Assert.True(main.gameObject.activeSelf);
        Delegate handlers = (Delegate)typeof(GameManager).GetField("OnGoldChange", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
        // Closing and reopening the view leaves exactly one OnGoldChange handler, so reopening
        // does not subscribe twice.
        Assert.Single(handlers.GetInvocationList());
        GameManager.instance.Gold = 2500;
        // Setting Gold raises the event, and the label shows 2500 as ￥2.50K.
        Assert.Equal("￥2.50K", Game.Ui("MainUI/GroupGold/lblGold").GetComponent<Text>().text);

        ResultUI result = UIManager.Instance.Open<ResultUI>();
        Assert.Equal("真遗憾", Game.Ui("ResultUI/Fail/GroupTitle/lblText").GetComponent<Text>().text);
        UIManager.Instance.Register("ResultUI", main);
        // After the ResultUI name is registered to the MainUI object, GetView<ResultUI> gives
        // null, while the ResultUI already open stays active.
        Assert.Null(UIManager.Instance.GetView<ResultUI>());
        Assert.True(result.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(0, "￥0")]
    [InlineData(999, "￥999")]
    [InlineData(1500, "￥1.50K")]
    [InlineData(12345, "￥12.3K")]
    [InlineData(123456, "￥123K")]
    [InlineData(2500000, "￥2.50M")]
    public void GoldIsShortenedWithUnits(double gold, string text)
    {
        Assert.Equal(text, gold.GoldToString());
    }

    [Fact]
    public void PathsCutCornersAndKeepShortSegments()
    {
        // Every point is lifted to y 0.3. The corner at (10,0,0) is left out: the path runs to
        // (9,0.3,0), bends through (9.75,0.3,0.25) and goes on from (10,0.3,1), 1 before and 1
        // after the corner.
        List<Vector3> path = GameTools.GeneratePath(new List<Vector3> { Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 0, 10) }, 10, 1);
        Assert.Equal(new Vector3(0, 0.3f, 0), path[0]);
        Assert.Equal(new Vector3(9, 0.3f, 0), path[1]);
        Assert.Equal(new Vector3(10, 0.3f, 10), path[path.Count - 1]);
        Assert.Contains(new Vector3(9.75f, 0.3f, 0.25f), path);
        Assert.Contains(new Vector3(10, 0.3f, 1), path);
        Assert.DoesNotContain(new Vector3(10, 0.3f, 0), path);

        // With a first segment only 0.5 long, the path still stays within x 0–0.5 and z ≥ 0.
        path = GameTools.GeneratePath(new List<Vector3> { Vector3.zero, new Vector3(0.5f, 0, 0), new Vector3(0.5f, 0, 5) }, 10, 1);
        Assert.True(path.TrueForAll(p => p.x >= 0 && p.x <= 0.5f && p.z >= 0));
    }

    [Fact]
    public void WorldPointsMapOntoTheCanvas()
    {
        Game.Launch();
        Transform camera = Camera.main.transform;
        Vector3 ahead = camera.position + camera.forward * 10;
        RectTransform canvas = GameObject.Find("UIRoot").transform.Find("Canvas").GetComponent<RectTransform>();
        // A point 10 units straight ahead of the camera maps to the canvas centre, to two
        // decimals.
        Vector2 centre = ahead.WorldToUI(canvas);
        Assert.Equal(0, centre.x, 2);
        Assert.Equal(0, centre.y, 2);
        // Moving −z in the world moves right on the canvas, and +y moves up. This matches a right
        // drag steering along −z.
        Assert.True((ahead + new Vector3(0, 0, -1)).WorldToUI(canvas).x > 0);
        Assert.True((ahead + new Vector3(0, 1, 0)).WorldToUI(canvas).y > 0);
    }

    [Theory]
    [InlineData(9, "wanmei", "完美", 3)]
    [InlineData(7, "piaoliang", "漂亮", 2)]
    [InlineData(5, "piaoliang", "漂亮", 1)]
    [InlineData(4, "miss", "真遗憾", 0)]
    public void ProgressDecidesRatingStarsAndWin(int boxes, string rating, string text, int stars)
    {
        Game.ReachCar(boxes);
        Assert.True(Game.Ui("MainUI/GroupResult/" + rating).gameObject.activeSelf);
        Assert.Contains(": " + text, Game.Screen);
        Assert.Equal(boxes >= 5, Game.Screen.Contains("ResultUI/Complete"));
        for (int i = 1; i <= 3; i++)
        {
            Assert.Equal(i <= stars, Game.Ui("ResultUI/Complete/GroupStar/picStar" + i + "/star").gameObject.activeSelf);
            Assert.Equal(i <= stars, Game.Ui("MainUI/picSlider/picStar" + i + "/picStar").gameObject.activeSelf);
        }
    }

    [Fact]
    public void GuardSeesOnlyAnUnhiddenPlayerInItsCone()
    {
        Game.Play();
        // Touching brings the player out of its box, so it can be seen.
        Game.Do("touch 540 500");
        Game.Guard.transform.position = new Vector3(9, 0.3f, 8);
        Game.Guard.transform.eulerAngles = new Vector3(0, 270, 0);
        Game.Player.transform.position = new Vector3(6, 0, 8);
        // The guard at (9,0.3,8) faces −x. The player 3 ahead is within range 5 but not within
        // 2.9.
        Assert.True(Game.Guard.CheckPlayerIsRange(60, 5));
        Assert.False(Game.Guard.CheckPlayerIsRange(60, 2.9f));
        Game.Player.transform.position = new Vector3(8, 0, 5);
        // At (8,0,5) the player is about 3.2 away but about 72° off the facing, so only the 360
        // cone sees them.
        Assert.False(Game.Guard.CheckPlayerIsRange(60, 5));
        Assert.True(Game.Guard.CheckPlayerIsRange(360, 5));
        Game.Do("release");
        // Once released and hidden, the player is not seen even with the full 360 cone.
        Assert.False(Game.Guard.CheckPlayerIsRange(360, 5));
    }

    [Fact]
    public void CarCountsOnlyAfterWalkingAway()
    {
        Game.Play();
        // Standing at the car right after start does not end the level. The player has to walk
        // away (to x 0.5 here) and come back.
        Game.Player.transform.position = new Vector3(-1.2f, 0, 0);
        Game.Do("wait 0.1");
        Assert.Contains("state: Gameing", Game.Screen);
        Game.Player.transform.position = new Vector3(0.5f, 0, 0);
        Game.Do("wait 0.1");
        Game.Player.transform.position = new Vector3(-1.2f, 0, 0);
        Game.Do("wait 0.1");
        Assert.Contains("state: GameEnd", Game.Screen);
    }

    [Fact]
    public void LevelLabelCountsOnPastTheLastPrefab()
    {
        // With CurLevelId 3 the label shows level 3, but the loaded prefab is Lvl1.
        Game.Launch("CurLevelId=3");
        Assert.Contains("MainUI/lblLevel: 关卡3", Game.Screen);
        Assert.Equal("Lvl1(Clone)", Game.Level.name);
    }
}
