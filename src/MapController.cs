/*
 * Holds the scene's single map. It keeps the saved level id in player prefs, and on Init it
 * replaces the current level object with a freshly loaded level prefab placed under this
 * transform.
 */
using UnityEngine;

public class MapController : MonoBehaviour
{
    public static MapController Instance;
    public int maxLevel = 1;

    //一个动画曲线
    public AnimationCurve AnimationCurve;

    private void Awake()
    {
        Instance = this;
    }
    LevelItem curLevelItem;
    public LevelItem CurLevelItem { get { return curLevelItem; } }
    int curLevelId;
    /// <summary>
    /// Setting the id also saves it, so the next Init reads the new value back.
    /// </summary>
    public int CurLevelId { get { return curLevelId; } set { curLevelId = value;PlayerPrefs.SetInt("CurLevelId", curLevelId); } }




    /// <summary>
    /// 初始化地图
    /// </summary>
    public void Init()
    {
        curLevelId = PlayerPrefs.GetInt("CurLevelId",1);
        if (curLevelItem != null)
        {
            Destroy(curLevelItem.gameObject);
        }

        // Ids above maxLevel reuse the last level: with id 5 and maxLevel 3, Lvl3 is loaded.
        int lv = curLevelId;
        if(curLevelId > maxLevel)
        {
            lv = maxLevel;
        }
        curLevelItem = ResourcesManager.Instantiate<LevelItem>("Lvl"+lv,"");
        curLevelItem.transform.SetParent(transform);
        curLevelItem.transform.localPosition = Vector3.zero;
    }
}
