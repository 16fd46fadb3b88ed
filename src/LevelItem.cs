/*
 * Tracks one level's collectibles and score. Init gathers child BoxColliders tagged Trigger as
 * obstacles, resets score and progress, and re-initialises every child Police. It also hides the
 * obstacles until the player car's entry tween has had time to play. Each OnTrigger call counts
 * one obstacle, adds a random amount of gold and raises OnProgressChange, which MainUI turns into
 * its slider and stars.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dreamteck.Splines;
using Tween;
using DG.Tweening;
using System;

public class LevelItem : MonoBehaviour
{
    [Header("角色出生点")]
    public Transform playerPoint;

    [Header("金币上限")]
    public int GoldRangeMin = 10;

    [Header("金币下限")]
    public int GoldRangeMax = 100;

    private bool isComplete = false;
    private double gold;
    private int triggerCount = 0;

    List<Transform> listObs = new List<Transform>();
    public List<Police> listPolice = new List<Police>();

    public double Gold { get => gold; set => gold = value; }
    public bool IsComplete { get => isComplete; set => isComplete = value; }
    /// <summary>
    /// Fraction of obstacles hit; 3 of 12 gives 0.25. GameManager and MainUI compare it against
    /// fixed thresholds.
    /// </summary>
    public float Progress { get { return triggerCount * 1f / listObs.Count; } }

    public static event System.Action<float> OnProgressChange;

    public void Init()
    {
        Gold = 0;
        triggerCount = 0;
        listObs.Clear();
        OnProgressChange?.Invoke(0);

        BoxCollider[] colliders = transform.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject.CompareTag("Trigger"))
            {
                listObs.Add(colliders[i].transform);
            }
        }


        // StartCoroutine runs YieldScale up to its first yield at once, so the original scales are
        // captured and the obstacles are already shrunk when Init returns.
        StartCoroutine(YieldScale());

        listPolice.Clear();
        listPolice.AddRange(transform.GetComponentsInChildren<Police>());
        for (int i = 0; i < listPolice.Count; i++)
        {
            listPolice[i].Init();
        }
    }

    IEnumerator YieldScale()
    {
        TweenBase TweenBase = GameManager.instance.GetTween(GameManager.instance.PlayerCar, 1);

        List<Vector3> listScale = new List<Vector3>();

        for (int i = 0; i < listObs.Count; i++)
        {
            listScale.Add(listObs[i].transform.localScale);
            listObs[i].transform.localScale = Vector3.zero;
        }

        // Waits as long as the PlayerCar group-1 tween lasts, so the obstacles reappear after the
        // car's entry.
        yield return new WaitForSeconds(TweenBase.duration);

        for (int i = 0; i < listObs.Count; i++)
        {
            float temp = UnityEngine.Random.Range(0.1f, 0.3f);
            listObs[i].transform.DOScale(listScale[i], 0.1f).SetDelay(temp).SetEase(MapController.Instance.AnimationCurve);
        }
    }


    public void OnTrigger(Transform trasn)
    {
        // Disabling the collider makes each obstacle count only once, which keeps triggerCount no
        // larger than listObs.Count.
        trasn.GetComponent<Collider>().enabled = false;
        triggerCount++;

        // The integer Range excludes its upper bound, hence the +1: a min of 10 and a max of 100
        // yield 10 through 100.
        int gold = UnityEngine.Random.Range(GoldRangeMin, GoldRangeMax + 1);
        this.Gold += gold;
        OnProgressChange?.Invoke(Progress);

        GameTools.ShowGold(gold, trasn.position);
        SingleBase<SoundManager>.getInstance.Vibrate();

        SingleBase<SoundManager>.getInstance.PlaySound(UnityEngine.Random.Range(0, 2) == 1 ? SoundName.BoxClicked_1 : SoundName.BoxClicked_2, false);
    }
}
