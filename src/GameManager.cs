/*
 * Runs the round lifecycle as a three-state machine and keeps the player's saved gold. Start loads
 * gold from PlayerPrefs, initialises the SDK and sound, and enters Ready. Ready resets the player,
 * plays the player car's group-1 tween and rebuilds the level; when that tween ends, CarTweenEnd
 * activates the player and zooms the camera in. Entering GameEnd picks a result from the current
 * level's completion and progress. It then plays either the car's group-2 tween or the police car
 * tween, and only when that tween finishes does it end the player and swap MainUI for ResultUI.
 */
using UnityEngine;
using Tween;
using DG.Tweening;
using LitJson;
using Dreamteck.Splines;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, which runs before any Start, so other components can use it from their Start
    /// onward.
    /// </summary>
    public static GameManager instance;

    /// <summary>
    /// Starts at GameEnd so that the Ready transition made in Start is not skipped by the
    /// same-state check.
    /// </summary>
    public GameState GameState { get; private set; } = GameState.GameEnd;

    public Camera uiCamera;

    public TweenPosition PoliceCar;
    public Transform PlayerCar;
    public PlayerController player;

    public Camera _camera;

    private double gold;
    /// <summary>
    /// Every assignment saves the value to PlayerPrefs as a string and raises OnGoldChange. Start
    /// writes the backing field directly, so loading neither saves nor notifies.
    /// </summary>
    public double Gold
    {
        get { return gold; }
        set
        {
            gold = value;
            PlayerPrefs.SetString("Player_Gold", gold.ToString());
            OnGoldChange(gold);
        }
    }


    private void Awake()
    {
        instance = this;
    }

    Vector3 playerStartPos;
    Vector3 playerStartAngle;
    void Start()
    {
        SDKManager.Init();
        playerStartAngle = player.transform.eulerAngles;
        playerStartPos = player.transform.position;
        gold = double.Parse(PlayerPrefs.GetString("Player_Gold", "0"));

        SingleBase<SoundManager>.getInstance.Init();

        ChangeGameState(GameState.Ready);
        SingleBase<SoundManager>.getInstance.PlaySound(SoundName.BGM, true);
    }

    //改变游戏状态
    public void ChangeGameState(GameState state)
    {
        // Re-entering the current state is a no-op, so a state's setup method never runs twice in
        // a row.
        if (GameState == state)
            return;
        GameState = state;
        // Listeners hear the new state before its setup method runs; MainUI uses this to show or
        // hide its start controls.
        OnChangeGameState?.Invoke(state);
        switch (GameState)
        {
            case GameState.Ready:
                GameReady();
                break;

            case GameState.Gameing:
                StartGame();
                break;

            case GameState.GameEnd:
                GameEnd();
                break;

            default:
                break;
        }
    }
    /// <summary>
    /// 游戏准备
    /// </summary>
    private void GameReady()
    {
        UIManager.Instance.GetView<MainUI>().btnRestart.gameObject.SetActive(false);
        player.transform.position = playerStartPos;
        player.transform.eulerAngles = playerStartAngle;
        player.gameObject.SetActive(false);

        //死亡效果物体
        PoliceCar.gameObject.SetActive(false);
        PlayerCar.gameObject.SetActive(false);

        player.transform.position = playerStartPos;
        player.transform.eulerAngles = playerStartAngle;

        PlayerCar.gameObject.SetActive(true);

        // Group 1 on PlayerCar is the entry tween. CarTweenEnd starts play when it finishes, and
        // LevelItem waits for its duration before popping obstacles back in.
        TweenBase tweenBase = GetTween(PlayerCar, 1);
        tweenBase.OnReset();
        tweenBase.PlayForward(CarTweenEnd);
        //关卡场景
        MapController.Instance.Init();

        UIManager.Instance.Open<MainUI>();
        UIManager.Instance.Close<ResultUI>();

        MapController.Instance.CurLevelItem.Init();
    }


    /// <summary>
    /// 游戏开始
    /// </summary>
    private void StartGame()
    {
        UIManager.Instance.GetView<MainUI>().btnRestart.gameObject.SetActive(true);
    }


    void CarTweenEnd()
    {
        player.gameObject.SetActive(true);
        player.StartGame();

        CameraFieldOfView(true);

        UIManager.Instance.GetView<MainUI>().ShowSlider();
    }




    /// <summary>
    /// 游戏结束
    /// </summary>
    private void GameEnd()
    {
        UIManager.Instance.GetView<MainUI>().btnRestart.gameObject.SetActive(false);
        // Progress chooses the badge index passed to ShowResult: 0.95 gives 1, 0.6 gives 2 and 0.3
        // gives 3, while an incomplete level gives 0.
        if (MapController.Instance.CurLevelItem.IsComplete)
        {
            if (MapController.Instance.CurLevelItem.Progress >= 0.9f)
            {
                UIManager.Instance.GetView<MainUI>().ShowResult(1);
            }
            else if (MapController.Instance.CurLevelItem.Progress >= 0.5f)
            {
                UIManager.Instance.GetView<MainUI>().ShowResult(2);
            }
            else
            {
                UIManager.Instance.GetView<MainUI>().ShowResult(3);
            }

            player.gameObject.SetActive(false);

            TweenBase tweenBase = GetTween(PlayerCar, 2);
            tweenBase.OnReset();
            // Police cleanup, ending the player and the UI swap all wait for the exit tween, so
            // ResultUI opens only after the animation.
            tweenBase.PlayForward(() =>
            {
                for (int i = 0; i < MapController.Instance.CurLevelItem.listPolice.Count; i++)
                {
                    MapController.Instance.CurLevelItem.listPolice[i].OnClear();
                }

                player.EndGame();
                UIManager.Instance.Close<MainUI>();
                UIManager.Instance.Open<ResultUI>();
            });
        }
        else
        {
            UIManager.Instance.GetView<MainUI>().ShowResult(0);
            PlayerController.instance.OnCatch();
            PoliceCar.gameObject.SetActive(true);
            PoliceCar.OnReset();
            PoliceCar.PlayForward(()=> {
                for (int i = 0; i < MapController.Instance.CurLevelItem.listPolice.Count; i++)
                {
                    MapController.Instance.CurLevelItem.listPolice[i].OnClear();
                }

                player.EndGame();
                UIManager.Instance.Close<MainUI>();
                UIManager.Instance.Open<ResultUI>();
            });

        }
        CameraFieldOfView(false);
    }


    /// <summary>
    /// Tweens the field of view over half a second, to 50 when play starts and to 80 at round end.
    /// </summary>
    public void CameraFieldOfView(bool isStart)
    {
        if (isStart)
        {
            _camera.DOFieldOfView(50, 0.5f);
        }
        else
        {
            _camera.DOFieldOfView(80, 0.5f);
        }
    }

    /// <summary>
    /// Returns the first TweenBase on t whose TriggerGroup equals index, or null when none matches.
    /// PlayerCar is expected to carry tweens in groups 1 and 2.
    /// </summary>
    public TweenBase GetTween(Transform t, int index)
    {
        TweenBase[] tweenBases = t.GetComponents<TweenBase>();
        for (int i = 0; i < tweenBases.Length; i++)
        {
            if (tweenBases[i].TriggerGroup == index)
            {
                return tweenBases[i];
            }
        }
        return null;
    }


    /// <summary>
    /// These events are static, so subscribers such as MainUI remove their own handlers when they
    /// deactivate.
    /// </summary>
    public static event System.Action<GameState> OnChangeGameState;
    public static event System.Action<double> OnGoldChange;
}
