/*
 * Shows the end-of-level screen. InitView finds the win and fail panels, the buttons and the
 * labels by child path once, and Open works out win or loss from the current level and fills them
 * in each time the screen is shown. A win needs IsComplete and a Progress of at least 0.5. The
 * buttons restart the level, advance the saved level, or play a video that either grants extra
 * gold or skips the level.
 */
using UnityEngine.UI;
using UnityEngine;

public class ResultUI : UIBase
{
    GameObject complete;

    GameObject fail;

    Button btnRestart2;

    Button btnVideo;

    Text lblRewardGold;

    Button btnNext;
    Button btnJump;

    Text lblGold;
    Text lblLevel;
    Text lblText1;
    Text lblText2;
    /// <summary>
    /// Filled in InitView from the paths picStar1 to picStar3.
    /// </summary>
    Image[] picStarArray = new Image[3];

    protected override void InitView()
    {
        base.InitView();
        complete = transform.Find("Complete").gameObject;
        fail = transform.Find("Fail").gameObject;
        btnVideo = GameTools.SetBtnFun(transform.Find("Complete/btnVideo").GetComponent<Button>(), OnBtnVideoClick);
        btnRestart2 = GameTools.SetBtnFun(transform.Find("Fail/btnRestart").GetComponent<Button>(), OnBtnRestartClick);
        btnNext = GameTools.SetBtnFun(transform.Find("Complete/btnNext").GetComponent<Button>(), OnBtnNextClick);
        btnJump = GameTools.SetBtnFun(transform.Find("Fail/btnJump").GetComponent<Button>(), OnBtnJumpClick);
        lblGold = transform.Find("Complete/lblGold").GetComponent<Text>();
        lblLevel = transform.Find("Complete/GroupTitle/lblLevel").GetComponent<Text>();
        lblText1 = transform.Find("Complete/GroupTitle/lblText").GetComponent<Text>();
        lblText2 = transform.Find("Fail/GroupTitle/lblText").GetComponent<Text>();
        lblRewardGold = btnVideo.transform.Find("Text").GetComponent<Text>();
        for (int i = 0; i < picStarArray.Length; i++)
        {
            picStarArray[i] = transform.Find("Complete/GroupStar/picStar"+(i+1)+"/star").GetComponent<Image>();
        }
        // Whether the skip button shows is decided only once, when the view is set up.
        btnJump.gameObject.SetActive(SDKManager.IsEnabledAd(ADTrigger.Jump));
    }
    public override void Open()
    {
        base.Open();     
        // The video button is made visible again on each open because DOReward hides it.
        btnVideo.gameObject.SetActive(true);
        // Example: Progress 0.8 with IsComplete gives a win with the second rating label and two
        // stars, while Progress 0.4 is a loss even when the level is complete.
        bool isWin = MapController.Instance.CurLevelItem.IsComplete && MapController.Instance.CurLevelItem.Progress >= 0.5f;
        complete.SetActive(isWin);
        fail.SetActive(!isWin);

        lblLevel.text = "第" + MapController.Instance.CurLevelId.ToString() + "关";
        lblGold.text = GameTools.GoldToString(MapController.Instance.CurLevelItem.Gold);
        if (isWin)
        {
            //设置评价
            if (MapController.Instance.CurLevelItem.Progress >= 0.9f)
            {
                lblText1.text = "完美";
            }
            else
            {
                lblText1.text = "漂亮";
            }
            //倍率
            multiple = Random.Range(2,8);
            lblRewardGold.text = multiple + "倍领取"; 
            // Base gold is granted on opening the win screen; the video adds only the extra
            // (multiple - 1) share.
            GameManager.instance.Gold += MapController.Instance.CurLevelItem.Gold;
        }
        else
        {
            // Separates a loss after being spotted by a guard from any other loss.
            if (PlayerController.instance.IsFind)
            {
                lblText2.text = "你被抓了";
            }
            else
            {
                lblText2.text = "真遗憾";
            }
        }
        //设置星级
        if (MapController.Instance.CurLevelItem.Progress >= 0.9f)
        {
            picStarArray[0].gameObject.SetActive(true);
            picStarArray[1].gameObject.SetActive(true);
            picStarArray[2].gameObject.SetActive(true);
        }
        else if (MapController.Instance.CurLevelItem.Progress >= 0.7f)
        {
            picStarArray[0].gameObject.SetActive(true);
            picStarArray[1].gameObject.SetActive(true);
            picStarArray[2].gameObject.SetActive(false);
        }
        else if (MapController.Instance.CurLevelItem.Progress >= 0.5f)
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
    private void OnBtnRestartClick()
    {
        GameManager.instance.ChangeGameState(GameState.Ready);
    }
    /// <summary>
    /// Set on each win in Open and read by DOReward.
    /// </summary>
    int multiple;    
    private void OnBtnVideoClick()
    {
        SDKManager.ShowVideo(ADTrigger.GameEnd,DOReward);
    }
    private void DOReward()
    {
        btnVideo.gameObject.SetActive(false);
        // Example: with Gold 100 and a multiple of 3, this adds 200, for 300 in total together
        // with the base amount.
        double gold = MapController.Instance.CurLevelItem.Gold * (multiple - 1);
        GameManager.instance.Gold += gold;
    }

    private void OnBtnNextClick()
    {
        // The increment goes through the setter, which also saves the new id to player prefs.
        MapController.Instance.CurLevelId += 1;
        GameManager.instance.ChangeGameState(GameState.Ready);
    }
    private void OnBtnJumpClick()
    {
        // The level advances only inside the video's completion callback.
        SDKManager.ShowVideo(ADTrigger.Jump, () =>
        {
            MapController.Instance.CurLevelId += 1;
            GameManager.instance.ChangeGameState(GameState.Ready);
        });
    }
}
