/*
 * Moves the player with a single-finger drag, where the offset from the touch start sets both
 * direction and speed, capped by RockerRange and the current speed cap. While a touch is held the
 * actor is shown through IsActive. Entering a Trigger then tweens that object, and once its move
 * tween ends the object is pulled toward the bag every frame until the touch ends. Walls stop
 * movement until the player leaves them. Reaching the player car ends the game, but only after the
 * player has first moved CarDistance away from it. StartGame must run before Update does anything.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlayerController : MonoBehaviour
{
    public static PlayerController instance;


    public Transform actor;
    public Transform box;
    public Animator Animator;

    //障碍缩放参数
    [Header("缩放")]
    public float ObsScale;
    [Header("缩放时间")]
    public float ObsScaleTime;
    [Header("旋转")]
    public float ObsRotation;
    [Header("旋转时间")]
    public float ObsRotationTime;
    [Header("位移")]
    public float ObsPos;
    [Header("位移时间")]
    public float ObsPosTime;
    [Header("物品飞的速度")]
    public float FlySpeed;
    [Header("移动速度")]
    public float MaxMoveSpeed = 2;
    [Header("摇杆范围")]
    public float RockerRange = 10;
    [Header("上车范围")]
    public float CarDistance = 2;




    public  Transform bag;
    List<Transform> listTrigger = new List<Transform>();
    float moveSpeed;

    public Animator boxAni;

    private bool isDie;
    public bool IsDie
    {
        get
        {
            return isDie;
        }
    }

    private bool isStart;
    public bool IsStart
    {
        get
        {
            return isStart;
        }
    }


    private bool isActive;
    public bool IsActive
    {
        get
        {
            return isActive;
        }
        // While caught, the actor is forced visible whatever value is assigned, and the box
        // animation plays the show or hide clip to match.
        private  set
        {
            isActive = value;
            if (isDie)
            {
                isActive = true;
            }
            actor.gameObject.SetActive(isActive);
            if (isActive)
            {
                boxAni.Play("BoxShow");
            }
            else
            {
                boxAni.Play("BoxShow2");
            }
        }
    }

    private bool isFind;
    public bool IsFind
    {
        get
        {
            return isFind;
        }
        set
        {
            isFind = value;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    public void StartGame()
    {
        isCanCar = false;
        isStart = true;
        isDie = false;
        // Goes through the property rather than the field so the actor and the box animation
        // update too.
        IsActive = true;
        IsFind = false;
        moveSpeed = MaxMoveSpeed;
    }

    public void EndGame()
    {
        isStart = false;
        OnTouchEnd();
    }

    /// <summary>
    /// isDie is set first so the setter's caught rule is already in force; from now on OnTouchIng
    /// no longer moves the player.
    /// </summary>
    public void OnCatch()
    {
        isDie = true;
        IsActive = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Trigger"))
        {
            // Objects are collected only while the player is active, which means a touch is being
            // held.
            if (IsActive)
            {
                other.transform.DOScale(ObsScale, ObsScaleTime);
                other.transform.DOLocalRotate(new Vector3(other.transform.localEulerAngles.x, ObsRotation + other.transform.localEulerAngles.y, other.transform.localEulerAngles.z), ObsRotationTime);
                // Capturing the transform gives the completion callback a fixed target for when
                // the tween finishes.
                Transform t = other.transform;
                other.transform.DOLocalMove(new Vector3(other.transform.localPosition.x, ObsPos + other.transform.localPosition.y, other.transform.localPosition.z), ObsPosTime).OnComplete(() => {
                    OnMoveComplete(t);
                });
                // The level is told about the trigger at once, before any of the tweens finish.
                MapController.Instance.CurLevelItem.OnTrigger(other.transform);
            }
        }
        else if (other.CompareTag("Wall"))
        {
            // Wall contact sets the speed cap to zero, so OnTouchIng computes a speed of 0 until
            // OnTriggerExit restores MaxMoveSpeed.
            moveSpeed = 0;
        }
        else if (other.CompareTag("PlayerCar"))
        {
            // The car only counts after the player has left its CarDistance radius, so starting
            // next to it does not end the level straight away.
            if (!isCanCar)
            {
                return;
            }
            MapController.Instance.CurLevelItem.IsComplete = true;
            GameManager.instance.ChangeGameState(GameState.GameEnd);
        }
    }

    private void OnMoveComplete(Transform t)
    {
        listTrigger.Add(t);
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Wall"))
        {
            moveSpeed = MaxMoveSpeed;
        }
    }

    private void Update()
    {
        if (isStart)
        {
            // Each frame an item covers the fraction Time.deltaTime * FlySpeed of its remaining
            // distance, so it eases toward the bag; null entries are destroyed objects and are
            // skipped.
            for (int i = listTrigger.Count - 1; i >=0 ; i--)
            {
                if (listTrigger[i] != null)
                {
                    listTrigger[i].position = Vector3.Lerp(listTrigger[i].position, bag.position, Time.deltaTime * FlySpeed);
                }
            }
            TouchEvent();
            if(!isCanCar)
            {
              float distance =  Vector3.Distance(transform.position, GameManager.instance.PlayerCar.position);
                if(distance >= CarDistance)
                {
                    isCanCar = true;
                }
            }
        }
    }

    /// <summary>
    /// Cleared in StartGame, and set once the player is at least CarDistance away from the car.
    /// </summary>
    private bool isCanCar = false;

    void TouchEvent()
    {
        // Only the begin and end of a single touch are read here; the position itself comes from
        // Input.mousePosition.
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                OnTouchStart();
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                OnTouchEnd();
            }
        }
        if (isTouching)
        {
            OnTouchIng();
        }
        
    }

    private void OnTouchStart()
    {
        isTouching = true;
        startTouchPos = Input.mousePosition;
        moveDic = Vector2.zero;
        IsActive = true;
        Animator.SetBool("IsRun", true);
    }
    bool isTouching = false;
    Vector3 startTouchPos;
    Vector3 curTouchPos;
    Vector3 moveDic;
    Vector3 MoveDicSpeed;
    Vector3 off;
    float MoveSpeed;
    void OnTouchIng()
    {
        if(isDie)
        {
            return;
        }
        // Example: with RockerRange 10 and a speed cap of 2, a finger 5 pixels from the start
        // gives speed 1, while 15 pixels is clamped to 10 and gives 2.
        float dis = Vector2.Distance(Input.mousePosition, startTouchPos);
        if (dis >= RockerRange)
        {
            dis = RockerRange;
        }

        MoveSpeed = dis / RockerRange * moveSpeed;
        if (MoveSpeed > moveSpeed)
        {
            MoveSpeed = moveSpeed;
        }
        if (!Input.mousePosition.Equals(startTouchPos))
        {
            moveDic = Input.mousePosition - startTouchPos;

            // Screen up maps to world +X and screen right to world -Z, which turns the drag into a
            // direction on the ground plane.
            moveDic = new Vector3(moveDic.y, 0, -moveDic.x);
            MoveDicSpeed = moveDic.normalized * MoveSpeed * Time.deltaTime;
            transform.Translate(MoveDicSpeed, Space.World);
            Quaternion q = Quaternion.LookRotation(moveDic.normalized);
            // A short tween turns the player to face the move direction every frame.
            transform.DORotate(q.eulerAngles, 0.1f);
        }
    }

    private void OnTouchEnd()
    {
        // Releasing the touch drops every collected item from the list, leaving each one where it
        // stopped.
        listTrigger.Clear();
        moveDic = Vector3.zero;
        isTouching = false;
        MoveSpeed = 0;
        IsActive = false;
        Animator.SetBool("IsRun", false);
    }
}
