/*
 * Drives the in-game HUD: level and gold labels, a start button with mask and finger hint, a
 * progress slider with three stars, a reward label, result badges, a settings popup and a restart
 * button. InitView looks up every element by child path and wires the buttons through SetBtnFun,
 * so the hierarchy must keep these exact paths. While active, the view listens to GameManager's
 * gold and state events and to LevelItem's progress event. GameManager also calls ShowSlider and
 * ShowResult directly as a round starts and ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainUI : UIBase
{
    private Text lblLevel;
    private Button btnStart;
    private GameObject mask;
    private GameObject picFinger;
    private Text lblGold;
    private GameObject groupGold;

    private GameObject groupSlider;
    private Image picSlider;
    private Button btnSetting;
    /// <summary>
    /// Index 0 is the on icon and index 1 the off icon; OnBtnVClick and SettingActive keep exactly
    /// one of them visible.
    /// </summary>
    private GameObject[] objVibration = new GameObject[2];
    private GameObject[] objSound = new GameObject[2];
    private Tween.TweenScale groupSetting;
    private Button btnV;
    private Button btnS;

    private GameObject reward;
    private Text lblReward;
    private Tween.TweenScale[] picStarArray = new Tween.TweenScale[3];
    private GameObject groupResult;
    /// <summary>
    /// Badges chosen by ShowResult: index 0 is GroupResult/zhua, 1 is wanmei, 2 is piaoliang and 3
    /// is miss. GameEnd passes 0 when caught and 1 to 3 by progress.
    /// </summary>
    private GameObject[] objResult = new GameObject[4];
    /// <summary>
    /// Public because GameManager toggles it: shown while playing, hidden in Ready and GameEnd.
    /// </summary>
    public Button btnRestart;

    protected override void InitView()
    {
        base.InitView();
        lblLevel = transform.Find("lblLevel").GetComponent<Text>();
        btnStart = transform.Find("btnStart").GetComponent<Button>().SetBtnFun(OnBtnStartClick);
        mask = transform.Find("picMask").gameObject;
        picFinger = transform.Find("picFinger").gameObject;
        lblGold = transform.Find("GroupGold/lblGold").GetComponent<Text>();
        groupGold = transform.Find("GroupGold").gameObject;

        groupSlider = transform.Find("picSlider").gameObject;
        picSlider = transform.Find("picSlider/picSliderValue").GetComponent<Image>();

        btnSetting = transform.Find("btnSetting").GetComponent<Button>().SetBtnFun(OnBtnSettingClick);
        groupSetting = transform.Find("btnSetting/GroupSetting").GetComponent<Tween.TweenScale>();
        btnV = transform.Find("btnSetting/GroupSetting/btnV").GetComponent<Button>().SetBtnFun(OnBtnVClick);
        btnS = transform.Find("btnSetting/GroupSetting/btnS").GetComponent<Button>().SetBtnFun(OnBtnSClick);
        objVibration[0] = transform.Find("btnSetting/GroupSetting/btnV/on").gameObject;
        objVibration[1] = transform.Find("btnSetting/GroupSetting/btnV/off").gameObject;
        objSound[0] = transform.Find("btnSetting/GroupSetting/btnS/on").gameObject;
        objSound[1] = transform.Find("btnSetting/GroupSetting/btnS/off").gameObject;

        for (int i = 0; i < picStarArray.Length; i++)
        {
            picStarArray[i] = transform.Find("picSlider/picStar" + (i + 1) + "/picStar").GetComponent<Tween.TweenScale>();
        }

        reward = transform.Find("GroupReward").gameObject;
        lblReward = transform.Find("GroupReward/lblReward").GetComponent<Text>();

        groupResult = transform.Find("GroupResult").gameObject;
        objResult[0] = transform.Find("GroupResult/zhua").gameObject;
        objResult[1] = transform.Find("GroupResult/wanmei").gameObject;
        objResult[2] = transform.Find("GroupResult/piaoliang").gameObject;
        objResult[3] = transform.Find("GroupResult/miss").gameObject;

        btnRestart = transform.Find("btnRestart").GetComponent<Button>().SetBtnFun(OnBtnReStartClick);

    }

    public override void OnActive()
    {
        base.OnActive();

        // These are static events, so OnDisActive removes the same three handlers; without that
        // pairing, a reopened view would receive each event twice.
        GameManager.OnGoldChange += OnGoldChange;
        GameManager.OnChangeGameState += OnChangeGameState;
        LevelItem.OnProgressChange += OnProgressChange;

    }


    public override void OnDisActive()
    {
        base.OnDisActive();
        GameManager.OnChangeGameState -= OnChangeGameState;
        GameManager.OnGoldChange -= OnGoldChange;
        LevelItem.OnProgressChange -= OnProgressChange;
    }

    /// <summary>
    /// Resets the round display each time the view opens; the slider, reward and result group stay
    /// hidden until ShowSlider is called.
    /// </summary>
    public override void Open()
    {
        base.Open();
        lblGold.text = GameTools.GoldToString(GameManager.instance.Gold);
        lblLevel.text = "关卡" + MapController.Instance.CurLevelId.ToString();

        for (int i = 0; i < picStarArray.Length; i++)
        {
            picStarArray[i].gameObject.SetActive(false);
        }

        groupSlider.gameObject.SetActive(false);

        reward.SetActive(false);
        groupResult.SetActive(false);
    }

    void OnProgressChange(float p)
    {
        // The reward label reads the level's own gold total, not the value passed in.
        lblReward.text = MapController.Instance.CurLevelItem.Gold.GoldToString();
        picSlider.fillAmount = p;
        // Star thresholds are 0.5, 0.7 and 0.9, so 0.75 lights the first two stars; GameEnd's
        // result uses only 0.5 and 0.9.
        if (p >= 0.9f)
        {
            picStarArray[0].gameObject.SetActive(true);
            picStarArray[1].gameObject.SetActive(true);
            picStarArray[2].gameObject.SetActive(true);
        }
        else if (p >= 0.7f)
        {
            picStarArray[0].gameObject.SetActive(true);
            picStarArray[1].gameObject.SetActive(true);
            picStarArray[2].gameObject.SetActive(false);
        }
        else if (p >= 0.5f)
        {
            picStarArray[0].gameObject.SetActive(true);
            picStarArray[1].gameObject.SetActive(false);
            picStarArray[2].gameObject.SetActive(false);
        }
        else
        {
            picStarArray[0].gameObject.SetActive(false);
            picStarArray[1].gameObject.SetActive(false);
            picStarArray[2].gameObject.SetActive(false);
        }


    }

    void OnGoldChange(double d)
    {
        lblGold.text = d.GoldToString();
    }

    void OnChangeGameState(GameState state)
    {
        // The start controls and the gold group are visible only in Ready; any other state hides
        // them.
        IsShow = state == GameState.Ready;
    }

    public void ShowSlider()
    {
        groupSlider.gameObject.SetActive(true);
        reward.SetActive(true);

        // Reset to 0 for the new run until the first OnProgressChange overwrites it.
        lblReward.text = "0";

        groupResult.SetActive(true);
        // The group is made visible, but every badge stays hidden until ShowResult picks one.
        for (int i = 0; i < objResult.Length; i++)
        {
            objResult[i].SetActive(false);
        }
    }

    public void OnBtnStartClick()
    {
        GameManager.instance.ChangeGameState(GameState.Gameing);
    }

    private void OnBtnSettingClick()
    {
        SettingActive = !SettingActive;
    }
    private void OnBtnVClick()
    {
        // Flips the stored flag, then shows the icon that matches the new value.
        SingleBase<SoundManager>.getInstance.IsVibrate = !SingleBase<SoundManager>.getInstance.IsVibrate;
        objVibration[0].gameObject.SetActive(SingleBase<SoundManager>.getInstance.IsVibrate);
        objVibration[1].gameObject.SetActive(!SingleBase<SoundManager>.getInstance.IsVibrate);
    }

    private void OnBtnSClick()
    {
        SingleBase<SoundManager>.getInstance.IsSound = !SingleBase<SoundManager>.getInstance.IsSound;
        objSound[0].gameObject.SetActive(SingleBase<SoundManager>.getInstance.IsSound);
        objSound[1].gameObject.SetActive(!SingleBase<SoundManager>.getInstance.IsSound);
    }
    private void OnBtnReStartClick()
    {
        // Restart bypasses GameEnd: the police are cleared and the player is ended here, then
        // Ready resets the level directly from Gameing.
        for (int i = 0; i < MapController.Instance.CurLevelItem.listPolice.Count; i++)
        {
            MapController.Instance.CurLevelItem.listPolice[i].OnClear();
        }
        GameManager.instance.player.EndGame();
        GameManager.instance.ChangeGameState(GameState.Ready);
    }

    bool settingActive;
    bool isShow;

    public bool SettingActive
    {
        get => settingActive;
        // Opening acts only while the popup is hidden, and closing only while it is shown, so
        // repeated requests are ignored. The flag changes at once, but closing completes only when
        // the backward tween ends.
        private set
        {
            if (value && !groupSetting.gameObject.activeSelf)
            {
                settingActive = true;
                groupSetting.gameObject.SetActive(true);

                // The icons are refreshed on every open so that they match the current
                // SoundManager flags.
                objVibration[0].gameObject.SetActive(SingleBase<SoundManager>.getInstance.IsVibrate);
                objVibration[1].gameObject.SetActive(!SingleBase<SoundManager>.getInstance.IsVibrate);

                objSound[0].gameObject.SetActive(SingleBase<SoundManager>.getInstance.IsSound);
                objSound[1].gameObject.SetActive(!SingleBase<SoundManager>.getInstance.IsSound);
            }
            else if (!value && groupSetting.gameObject.activeSelf)
            {
                settingActive = false;
                groupSetting.PlayBackwards(() =>
                {
                    groupSetting.gameObject.SetActive(false);
                });
            }
        }
    }

    bool IsShow
    {
        get => isShow;
        set
        {
            isShow = value;
            btnStart.gameObject.SetActive(isShow);
            mask.gameObject.SetActive(isShow);
            picFinger.gameObject.SetActive(isShow);
            groupGold.gameObject.SetActive(isShow);
        }
    }

    public void ShowResult(int index)
    {
        // Activates only the badge at index; any other index hides all four.
        for (int i = 0; i < objResult.Length; i++)
        {
            objResult[i].SetActive(i == index);
        }
    }
}
