/*
 * Runs a patrolling guard. Init turns the child transforms of point into a smoothed path drawn by
 * the line renderer, marks both ends, and spawns a pooled sight cone. During play the guard walks
 * back and forth along the path, pausing about a second at each end, until the player enters its
 * view sector with no Wall-layer collider in between. It then shows the alert sprite, pauses about
 * a second, and switches to its NavMeshAgent to chase the player, ending the game as a loss once
 * within CatchDistance. OnClear returns the sight cone to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Tween;

public class Police : MonoBehaviour
{
    private SectorDetect SectorDetect;

    [Header("拐角点长度")]
    public float CornerPointLength = 1;

    [Header("曲线圆滑")]
    public int SmoothNum = 10;

    [Header("移动速度")]
    public float MoveSpeed = 1;

    [Header("旋转速度")]
    public float rotationSpeed = 1;

    [Header("视角范围")]
    public float Range = 10;
    [Header("视角角度")]
    public float Angle = 50;
    [Header("抓住角色的距离")]
    public float CatchDistance = 1;

    public Transform point;
    List<Vector3> listPoint = new List<Vector3>();
    public LineRenderer line;
    public NavMeshAgent agent;
    public Animator Animator;

    bool isForward = true;
    int moveIndex = 0;
    float dis;
    /// <summary>
    /// Update does nothing until this has run, because isInit gates it. Waypoints are flattened to
    /// height 0.2, and the first and last ones get a translucent circle marker.
    /// </summary>
    public void Init()
    {
        isInit = true;
        isFindWait = false;
        Sprite.SetActive(false);
        //生成路点
        for (int i = 0; i < point.childCount; i++)
        {
            if (i == 0 || i == point.childCount - 1)
            {
                SpriteRenderer tips = new GameObject().AddComponent<SpriteRenderer>();
                tips.sprite = ResourcesManager.GetSprite("circular", false);
                tips.transform.SetParent(point.GetChild(i));
                tips.transform.localPosition = new Vector3(0, 0.1f, 0);
                tips.transform.localScale = Vector3.one * 2;
                tips.color = new Color(Color.magenta.r, Color.magenta.g, Color.magenta.b, 120f / 255f);
                tips.transform.localEulerAngles = new Vector3(90, 0, 0);
            }
            listPoint.Add(new Vector3(point.GetChild(i).position.x, 0.2f, point.GetChild(i).position.z));
        }
        // The smoothed list replaces the raw waypoints, and moveIndex in Move indexes this list.
        listPoint = GameTools.GeneratePath(listPoint,SmoothNum, CornerPointLength);
        line.positionCount = listPoint.Count;
        line.SetPositions(listPoint.ToArray());

        //设置初始位置
        transform.position = listPoint[0];
        //设置朝向
        isForward = true;

        SectorDetect = PoolManager.Spawn<SectorDetect>("SectorDetect", "", Vector3.zero);
        SectorDetect.Init(transform, Range, Angle);

    }

    bool isAgent = false;
    bool isFindPlayer;
    public bool IsAgent
    {
        get { return isAgent; }
        set
        {
            // agent.enabled is written only when the value actually changes.
            if(isAgent != value)
            {
                isAgent = value;
                agent.enabled = value;
            }
        }
    }

    bool isFindWait = false;
    float findWaitTime = 0;
    bool isWait = false;
    float waitTime = 0;
    void Update()
    {
        if (isInit)
        {
            // Nothing runs after the player is caught or outside the playing state.
            if(PlayerController.instance.IsDie)
            {
                return;
            }
            if(GameManager.instance.GameState != GameState.Gameing)
            {
                return;
            }
            // During the alert pause of about one second the guard stands still; afterwards the
            // alert sprite shrinks back and is hidden.
            if(isFindWait)
            {
                if (findWaitTime >= 1)
                {
                  
                    findWaitTime = 0;
                    isFindWait = false;
                    Sprite.GetComponent<TweenScale>().PlayBackwards(() =>
                    {
                        Sprite.gameObject.SetActive(false);
                    });
                }
                else
                {
                    findWaitTime += Time.deltaTime;
                }
                return;
            }
            bool isInSight = CheckPlayerIsRange(Angle,Range);
            dis = Vector3.Distance(transform.position, PlayerController.instance.transform.position);            
            // This branch runs on the first sighting only; nothing in this class clears
            // isFindPlayer, so once spotted the guard keeps chasing even if sight is lost.
            if (isInSight && !isFindPlayer)
            {                //设置可交互状态
                Sprite.SetActive(true);
                IsAgent = true;
                SectorDetect.SetColor(true);
                PlayerController.instance.IsFind = true;
                isFindPlayer = true;
                isFindWait = true;
                findWaitTime = 0;
                ChangeState(PoliceState.Idle);
            }
            else if (isFindPlayer)
            {
                // The catch test uses straight-line distance, not path length.
                if (dis <= CatchDistance)
                {
                    ChangeState(PoliceState.Idle);
                    agent.isStopped = true;
                    MapController.Instance.CurLevelItem.IsComplete = false;
                    GameManager.instance.ChangeGameState(GameState.GameEnd);             
                }
                else
                {
                    ChangeState(PoliceState.Run);
                    // SetDestination is called only while the agent is on a NavMesh.
                    if (agent.isOnNavMesh)
                    {
                        agent.SetDestination(PlayerController.instance.transform.position);
                    }
                }
            }
            else
            {
                Move();
            }
        }       
    }

    void Move()
    {
        // At each end of the path, isWait keeps the guard idle for about one second before it
        // turns back.
        if(isWait)
        {
            if (waitTime >= 1)
            {
                waitTime = 0;
                isWait = false;
            }
            else
            {
                ChangeState(PoliceState.Idle);
                waitTime += Time.deltaTime;
                return;
            }
        }
        ChangeState(PoliceState.Move);
        Quaternion q = Quaternion.LookRotation(listPoint[moveIndex] - transform.position);
        // Only the yaw is kept so the guard turns on the ground plane.
        q = Quaternion.Euler(0, q.eulerAngles.y, 0);
        // Rotation eases by the fraction Time.deltaTime * rotationSpeed each frame, while position
        // moves a fixed Time.deltaTime * MoveSpeed, so the guard can reach a point before it has
        // finished turning.
        transform.rotation = Quaternion.Lerp(transform.rotation, q, Time.deltaTime * rotationSpeed);
        transform.position = Vector3.MoveTowards(transform.position, listPoint[moveIndex], Time.deltaTime * MoveSpeed);
        if (!isWait)
        {
            MoveCallBack();
        }
    }

    void MoveCallBack()
    {
        // Within 0.01 of the target the guard snaps onto the point and takes the next index. At
        // either end the index is clamped back, the direction flips and the pause starts. Example
        // with 5 points going forward: after index 4, moveIndex becomes 5, is reset to 4, and
        // after the wait the guard heads to 3.
        if((transform.position - listPoint[moveIndex]).magnitude <= 0.01f)
        {
            transform.position = listPoint[moveIndex];
            if (isForward)
            {
                moveIndex++;
                if (moveIndex >= listPoint.Count)
                {
                    moveIndex = listPoint.Count - 1;
                    isForward = false;
                    isWait = true;
                    waitTime = 0;
                }
            }
            else
            {
                moveIndex--;
                if (moveIndex < 0)
                {
                    moveIndex = 0;
                    isForward = true;
                    isWait = true;
                    waitTime = 0;
                }
            }
        }
    }

    public GameObject Sprite;
    private bool isInit = false;
    /// <summary>
    /// Returns true only when the player is alive and active, within range, inside the view angle
    /// and not blocked by a Wall-layer collider. An angle of 360 or more skips both the angle check
    /// and the wall check.
    /// </summary>
    public bool CheckPlayerIsRange(float angle,float range)
    {        
        if (PlayerController.instance.IsDie)
        {
            return false;
        }
        if (PlayerController.instance.IsActive == false)
            return false;
        Vector3 p = transform.position;
        Vector3 playerPos = PlayerController.instance.transform.position;
        float dis = Vector3.Distance(p, playerPos);
        if (dis > range)
        {
            return false;
        }
        else
        {
            if (angle < 360f)
            {
                Vector3 p1 = (playerPos - p);//从当前敌人到主角的矢量

                p1.y = 0;

                // Adding and subtracting p leaves just forward; y is zeroed on both vectors so
                // only the horizontal bearing counts.
                Vector3 p2 = (transform.forward * 1f + p - p);

                p2.y = 0;

                // angle is the full width of the cone, so the player must lie within half of it
                // from forward: with Angle 50, a player 24 degrees off counts and one 26 degrees
                // off does not.
                if (Vector3.Angle(p1, p2) * 2 < angle)
                {
                    Vector3 v = playerPos - p;
                    RaycastHit raycastHit;
                    // The ray is as long as the distance to the player, so walls beyond the player
                    // do not block sight.
                    bool isCatch = Physics.Raycast(p, v, out raycastHit, dis,LayerMask.GetMask("Wall"));
                    if (isCatch)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else
            {
                return true;
            }
        }
        return false;

    }

    enum PoliceState
    {
        Idle,
        Move,
        Run,
    }

    PoliceState policeState;
    /// <summary>
    /// A call with the state already current does nothing, so Update can call this every frame
    /// without touching the animator each time.
    /// </summary>
    void ChangeState(PoliceState policeState)
    {
        if(this.policeState == policeState)
        {
            return;
        }
        switch(policeState)
        {
            case PoliceState.Idle:
                Animator.SetBool("IsRun",false);
                Animator.SetBool("IsWalk",false);
                break;
            case PoliceState.Move:
                Animator.SetBool("IsRun", false);
                Animator.SetBool("IsWalk", true);
                break;
            case PoliceState.Run:
                Animator.SetBool("IsRun", true);
                Animator.SetBool("IsWalk", false);
                break;
        }
        this.policeState = policeState;
    }

    /// <summary>
    /// Releases the sight cone spawned in Init; the guard itself is not despawned here.
    /// </summary>
    public void OnClear()
    {
        this.SectorDetect.OnDespan();
        PoolManager.Despawn(this.SectorDetect.gameObject);
    }
}
