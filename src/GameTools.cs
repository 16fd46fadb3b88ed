/*
 * Static helpers shared by gameplay and UI code. GeneratePath turns a polyline into a smoothed
 * path. It first cuts each corner into entry, corner and exit points. GetLerpPosition then
 * replaces each sharp triple with a quadratic curve, which GetLerpPoint evaluates by repeated
 * lerping. Finally, near-duplicate points are dropped and every height is flattened to 0.3.
 * GoldToString and UnitConversion format currency with a suffix for each step of 1000. WorldToUI
 * maps a world point into a UI rectangle, and ShowGold combines both to float a pooled gold label
 * up from a world position.
 */
using System.Collections.Generic;
using UnityEngine;
using Tween;
using DG.Tweening;
using UnityEngine.UI;
using System;

public static class GameTools
{

    /// <summary>
    /// Needs at least one point, since an empty list throws at the first index. Example with a
    /// corner length of 1: (0,0,0),(5,0,0),(5,0,5) becomes (0,0,0),(4,0,0),(5,0,0),(5,0,1),(5,0,5)
    /// before smoothing.
    /// </summary>
    public static List<Vector3> GeneratePath(List<Vector3> listPoint,int SmoothNum = 10, float CornerPointLength = 1f)//点位集合
    {
        List<Vector3> listCornerPoint = new List<Vector3>();
        listCornerPoint.Add(listPoint[0]);
        for (int i = 1; i < listPoint.Count - 1; i++)
        {
            Vector3 p1 = listPoint[i - 1];
            Vector3 p2 = listPoint[i];
            Vector3 p3 = listPoint[i + 1];
            Vector3 dir1 = (p2 - p1);
            Vector3 dir2 = (p3 - p2);
            // Points on a straight run are kept as they are; only a change of direction produces
            // the three corner points.
            if (dir1.normalized != dir2.normalized)
            {
                Vector3 cutDir1 = dir1.normalized * CornerPointLength;
                // The left side always equals CornerPointLength, so this asks whether the incoming
                // segment is shorter than the cut. If it is, the previous point is used instead of
                // a point beyond it.
                if ((p2 - (p2 - cutDir1)).magnitude > dir1.magnitude)
                {
                    listCornerPoint.Add(p1);
                }
                else
                {
                    listCornerPoint.Add((p2 - cutDir1));
                }
                listCornerPoint.Add(p2);
                Vector3 cutDir2 = dir2.normalized * CornerPointLength;
                // The same test for the outgoing segment: a cut longer than the segment falls back
                // to the next point.
                if ((p2 + cutDir2 - (p2)).magnitude > dir2.magnitude)
                {
                    listCornerPoint.Add(p3);
                }
                else
                {
                    listCornerPoint.Add((p2 + cutDir2));
                }
            }
            else
            {
                listCornerPoint.Add(p2);
            }
        }
        listCornerPoint.Add(listPoint[listPoint.Count - 1]);

        // Points closer than 0.1 to the last kept point are dropped.
        List<Vector3> listLerpPoint = GetLerpPosition(listCornerPoint, SmoothNum);
        listCornerPoint.Clear();
        Vector3 beginPoint = listLerpPoint[0];
        listCornerPoint.Add(beginPoint);
        for (int i = 1; i < listLerpPoint.Count; i++)
        {
            if ((beginPoint - listLerpPoint[i]).magnitude > 0.1f)
            {
                listCornerPoint.Add(listLerpPoint[i]);
                beginPoint = listLerpPoint[i];
            }
        }
        // Heights are forced to 0.3 only after filtering, so the returned path lies on a single
        // horizontal plane.
        for (int i = 0; i < listCornerPoint.Count; i++)
        {
            Vector3 temp = listCornerPoint[i];
            temp.y = 0.3f;
            listCornerPoint[i] = temp;
        }
        return listCornerPoint;

    }

    /// <summary>
    /// 获取线性插值，平滑曲线坐标
    /// </summary>
    /// <returns>The lerp position.</returns>
    /// <param name="listPoint">Point list.</param>
    private static List<Vector3> GetLerpPosition(List<Vector3> listPoint,int SmoothNum)
    {
        // Reused as the three-point control list for each curve.
        List<Vector3> listPosition = new List<Vector3>();
        List<Vector3> listTemp = new List<Vector3>();
        listTemp.Add(listPoint[0]);
        for (int i = 1; i < listPoint.Count - 1; i++)
        {
            Vector3 p1 = listPoint[i - 1];
            Vector3 p2 = listPoint[i];
            Vector3 p3 = listPoint[i + 1];

            Vector3 dir1 = (p2 - p1);
            Vector3 dir2 = (p3 - p2);

            // In the example, the triple (4,0,0),(5,0,0),(5,0,1) qualifies and becomes SmoothNum+1
            // curve points. The curve begins and ends on its outer points, which are also added on
            // their own, and the caller's 0.1 filter removes those copies.
            if (dir1.normalized != dir2.normalized && dir1.magnitude > 0.1f && dir2.magnitude > 0.1f)
            {
                listPosition.Clear();
                listPosition.Add(p1);
                listPosition.Add(p2);
                listPosition.Add(p3);
                // j runs from 0 to SmoothNum inclusive, so t goes from 0 to 1 in SmoothNum steps.
                for (int j = 0; j <= SmoothNum; j++)
                {
                    //求插值的目标点
                    Vector3[] pointArray = GetLerpPoint(listPosition.ToArray(), j, SmoothNum);
                    listTemp.Add(pointArray[0]);
                }
            }
            else
            {
                listTemp.Add(p2);
            }
        }
        listTemp.Add(listPoint[listPoint.Count - 1]);
        return listTemp;
    }


    /// <summary>
    /// 递归插值找点
    /// </summary>
    /// <returns>The lerp point.</returns>
    /// <param name="array">Array.</param>
    /// <param name="pointNumber">Point number.</param>
    private static Vector3[] GetLerpPoint(Vector3[] array, int pointNumber, float maxNumber)
    {
        // Each call lerps neighbours at t = pointNumber / maxNumber and drops one point, so three
        // points reach the quadratic Bezier value after two levels. At t 0.5 on
        // (4,0,0),(5,0,0),(5,0,1), the first level gives (4.5,0,0),(5,0,0.5) and the second gives
        // (4.75,0,0.25).
        if (array.Length == 1)
        {
            return array;
        }
        Vector3[] newArrayPoint = new Vector3[array.Length - 1];
        for (int i = 0; i < newArrayPoint.Length; i++)
        {
            newArrayPoint[i] = Vector3.Lerp(array[i], array[i + 1], pointNumber / maxNumber);
        }
        return GetLerpPoint(newArrayPoint, pointNumber, maxNumber);
    }



    /// <summary>
    /// Adds a listener that invokes callBack when it is not null and returns the same button, so
    /// lookup, wiring and field assignment fit in one expression.
    /// </summary>
    public static Button SetBtnFun(this Button btn, Action callBack)
    {
        btn.onClick.AddListener(() =>
         {
             callBack?.Invoke();
         });
        return btn;
    }

    /// <summary>
    /// Suffix for each power of 1000 counted by UnitConversion: key 1 for thousands, key 2 for
    /// millions, and so on up to key 60.
    /// </summary>
    static Dictionary<int, string> dicUnitAbbreviate = new Dictionary<int, string>()
    {
    {1,"K"},
    {2,"M"},
    {3,"B"},
    {4,"T"},
    {5,"aa"},
    {6,"ab"},
    {7,"ac"},
    {8,"ad"},
    {9,"ae"},
    {10,"af"},
    {11,"ag"},
    {12,"ah"},
    {13,"ai"},
    {14,"aj"},
    {15,"ak"},
    {16,"al"},
    {17,"am"},
    {18,"an"},
    {19,"ao"},
    {20,"ap"},
    {21,"aq"},
    {22,"ar"},
    {23,"as"},
    {24,"at"},
    {25,"au"},
    {26,"av"},
    {27,"aw"},
    {28,"ax"},
    {29,"ay"},
    {30,"az"},
    {31,"ba"},
    {32,"bb"},
    {33,"bc"},
    {34,"bd"},
    {35,"be"},
    {36,"bf"},
    {37,"bg"},
    {38,"bh"},
    {39,"bi"},
    {40,"bj"},
    {41,"bk"},
    {42,"bl"},
    {43,"bm"},
    {44,"bn"},
    {45,"bo"},
    {46,"bp"},
    {47,"bq"},
    {48,"br"},
    {49,"bs"},
    {50,"bt"},
    {51,"bu"},
    {52,"bv"},
    {53,"bw"},
    {54,"bx"},
    {55,"by"},
    {56,"bz"},
    {57,"ca"},
    {58,"cb"},
    {59,"cc"},
    {60,"cd"},
    };




    /// <summary>
    /// 换算金币单位
    /// string返回格式为   ￥1.00K
    /// </summary>
    /// <param name="gold"></param>
    /// <returns></returns>
    public static string GoldToString(this double gold)
    {
        string tempStr = "";
        int count = 0;

        // UnitConversion divides by 1000 until the value is below 1000 and counts the divisions:
        // 1234 gives 1.234 and 123456 gives 123.456, both with count 1.
        double pos = UnitConversion(gold, ref count);
        if (count > 0)
        {
            // The floor is used only to count whole digits; the figure shown still comes from pos,
            // rounded. So 1.234 prints 1.23K, 45.678 prints 45.7K and 123.456 prints 123K.
            double a = Math.Floor(pos);

            //位数大于等于3位不带小数点
            if (a.ToString().Length >= 3)
            {
                tempStr = string.Format("{0}{1}", a.ToString(), dicUnitAbbreviate[count]);
            }
            else
            {
                //小数点保留
                switch (a.ToString().Length)
                {
                    case 1:
                        tempStr = string.Format("{0}{1}", pos.ToString("0.00"), dicUnitAbbreviate[count]);
                        break;

                    case 2:
                        tempStr = string.Format("{0}{1}", pos.ToString("0.0"), dicUnitAbbreviate[count]);
                        break;
                }
            }
        }
        else
        {
            // Values under 1000 are rounded to a whole number with no suffix, so 56.7 shows as
            // ￥57.
            tempStr = pos.ToString("0");
        }

        return "￥" + tempStr;
    }

    /// <summary>
    /// 进位操作
    /// </summary>
    /// <param name="count"></param>
    /// <returns></returns>
    static double UnitConversion(double value, ref int count)
    {
        // Recursion depth equals the suffix key; a negative value never divides and keeps count 0.
        if (value >= 1000)
        {
            count++;
            value /= 1000;

            value = UnitConversion(value, ref count);
        }

        return value;
    }

    /// <summary>
    /// Projects through Camera.main to screen space, then into uiParent's local space using
    /// GameManager's uiCamera, so both cameras must be set.
    /// </summary>
    public static Vector2 WorldToUI(this Vector3 woldPos, RectTransform uiParent)
    {
        Vector3 posV3 = Camera.main.WorldToScreenPoint(woldPos);
        Vector2 posV2;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(uiParent, posV3, GameManager.instance.uiCamera, out posV2);
        return posV2;
    }

    public static void ShowGold(double d, Vector3 pos)
    {
        // The label is parented under MainUI's parent so that its local position is in the same
        // space WorldToUI returns for that rectangle.
        Text textObj = PoolManager.Spawn<Text>("GoldItem", "", Vector3.zero, UIManager.Instance.GetView<MainUI>().transform.parent);
        textObj.transform.localPosition = pos.WorldToUI(UIManager.Instance.GetView<MainUI>().transform.parent.GetComponent<RectTransform>());
        textObj.text = "+" + d.GoldToString();
        TweenScale tweenScale = textObj.GetComponent<TweenScale>();
        tweenScale.OnReset();
        tweenScale.PlayForward();

        // Rises 150 UI units from where it was placed; from and to are set from the new position
        // on every spawn.
        TweenPosition tweenPosition = textObj.GetComponent<TweenPosition>();
        tweenPosition.from = textObj.transform.localPosition;
        tweenPosition.to = textObj.transform.localPosition + Vector3.up * 150;
        tweenPosition.OnReset();
        tweenPosition.PlayForward();
    }
}
