/*
 * Player controller on a grid of platforms. INPUT events call Move, filtered by tutorial step
 * inside the tutorial. Move tweens one cell, or two with a hop when jump is toggled, then looks up
 * the destination platform and raises either HIT "fall" or PLAYER_MOVE. Input arriving while
 * canMove is false is queued as cache objects that Update replays one per frame once movement is
 * allowed again. Move time comes from GameManager speeds and also sets the combo window, and
 * RESET_GAME restores all of this state.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Player : MonoBehaviour
{
    public ParticleSystem trail;
    /// <summary>
    /// Grid coordinates of the target cell. Move updates it before the tween ends, so it is the
    /// destination rather than the current transform position.
    /// </summary>
    public Vector3 currentOrder;
    public int currentId;
    public int currentIndex;

    [HideInInspector] public Rigidbody rb;

    /// <summary>
    /// Toggled by double tap and consumed by the next Move, which then covers two cells.
    /// </summary>
    public bool isJumpActivated;
    /// <summary>
    /// False from the start of a move until 90% of its duration has passed; while false, new input
    /// is queued instead of run.
    /// </summary>
    public bool canMove = true;

    /// <summary>
    /// First-in, first-out queue of deferred swipes and jumps; Update activates index 0 and then
    /// removes it.
    /// </summary>
    public List<InputCache> moveCacheList = new List<InputCache>();

    /// <summary>
    /// Seconds since the last combo check, accumulated only while the state is Ongoing or AI.
    /// </summary>
    private float timer;

    private int comboCounter;

    private void Awake()
    {
        timer = 0f;
        comboCounter = 0;
        isJumpActivated = false;
        rb = GetComponent<Rigidbody>();
    }

    private void OnEnable()
    {
        EventManager.Subscribe(Events.INPUT, OnInput);
        EventManager.Subscribe(Events.DOUBLE_TAP, OnDoubleTap);
        EventManager.Subscribe(Events.RESET_GAME, OnResetGame);
    }

    private void OnDisable()
    {
        EventManager.Unsubscribe(Events.INPUT, OnInput);
        EventManager.Unsubscribe(Events.DOUBLE_TAP, OnDoubleTap);
        EventManager.Unsubscribe(Events.RESET_GAME,OnResetGame);
    }

    public void OnResetGame(Model obj)
    {
        timer = 0;
        comboCounter = 0;
        transform.position = new Vector3(0, 0.45f, 0);
        trail.Stop();
        isJumpActivated = false;
        canMove = true;
        currentId = 0;
        currentIndex = 0;
        currentOrder = Vector3.zero;
        rb.isKinematic = true;
        transform.rotation = Quaternion.identity;
        moveCacheList.Clear();
        // Also resets moveCount on the AI component of the same object, so that component must be
        // present.
        GetComponent<AI>().moveCount = 0;
    }

    void Update()
    {
        if (GameManager.instance.gameState == GameStates.Ongoing || GameManager.instance.gameState == GameStates.AI)
        {
            timer += Time.deltaTime;
            // The queued entry runs before it is removed, at most one per frame and only while
            // canMove is true.
            if(canMove && moveCacheList.Count > 0)
            {
                moveCacheList[0].Activate();
                moveCacheList.Remove(moveCacheList[0]);
            }
        }
    }

    void CheckCombo()
    {
        // A move within one move time of the previous check extends the combo; for example, a move
        // time of 0.25 s and a timer of 0.2 grows it. Labels show only on the move that reaches
        // exactly 10, 18 or 25.
        if (timer <= CalculateMoveTime())
        {
            timer = 0;
            comboCounter++;
            if (comboCounter == 25)
            {
                UiManager.instance.ShowCombo("GREAT");
            }
            else if (comboCounter == 18)
            {
                UiManager.instance.ShowCombo("COOL");
            }
            else if (comboCounter == 10)
            {
                UiManager.instance.ShowCombo("NICE");
            }
        }
        else
        {
            comboCounter = 0;
            timer = 0;
        }
    }

    public void OnDoubleTap(Model obj)
    {

        // In the tutorial, double tap works only at step 8 and advances it to 9.
        if (TutorialManager.instance)
        {
            if (TutorialManager.instance.tutorialStatus != 8)
                return;
            else
                TutorialManager.instance.tutorialStatus++;
        }

        if (canMove)
        {
            isJumpActivated = !isJumpActivated;
            EventManager.TriggerEvent(Events.JUMP_TOGGLE, new OnJumpToggleModel(isJumpActivated));
        }
        else
        {
            // During a move the toggle is deferred: a JumpCache is queued for Update to replay.
            JumpCache jumpCache = new JumpCache(this);
            moveCacheList.Add(jumpCache);
        }
    }

    void OnInput(Model obj)
    {
        OnInputModel onInputModel = (OnInputModel)obj;
        if (TutorialManager.instance == null)
        {
            Move(onInputModel.direction);
        }
        else
        {
            CheckTutorialInput(onInputModel.direction);
        }
    }

    /// <summary>
    /// Each tutorial step accepts one direction and ignores any other swipe. Steps 7 and 8 accept
    /// no swipe, and step 8 waits for the double tap.
    /// </summary>
    void CheckTutorialInput(Directions direction)
    {
        if (TutorialManager.instance.tutorialStatus == 0 && direction == Directions.Right)
        {
            Move(direction);
        }
        else if (TutorialManager.instance.tutorialStatus == 1 && direction == Directions.Left)
        {
            Move(direction);
        }
        else if (TutorialManager.instance.tutorialStatus == 2 && direction == Directions.Left)
        {
            Move(direction);
        }
        else if (TutorialManager.instance.tutorialStatus == 3 && direction == Directions.Right)
        {
            Move(direction);
        }
        else if (TutorialManager.instance.tutorialStatus == 4 && direction == Directions.Down)
        {
            Move(direction);
        }
        else if (TutorialManager.instance.tutorialStatus == 5 && direction == Directions.Up)
        {
            Move(direction);
        }
        else if (TutorialManager.instance.tutorialStatus == 6 && direction == Directions.Up)
        {
            Move(direction);
        }
        else if (TutorialManager.instance.tutorialStatus == 9 && direction == Directions.Up)
        {
            Move(direction);
        }
        else if (TutorialManager.instance.tutorialStatus == 10 && direction == Directions.Right)
        {
            Move(direction);
        }
        else if (TutorialManager.instance.tutorialStatus == 11 && direction == Directions.Right)
        {
            Move(direction);
        }
        else if (TutorialManager.instance.tutorialStatus == 12 && direction == Directions.Right)
        {
            Move(direction);
        }

    }

    public void Move(Directions direction)
    {
        if (canMove)
        {
            // Complete snaps any running "Player" tweens to their end. The count is above zero
            // only if something was completed, in which case a move sound plays.
            if (DOTween.Complete("Player") > 0)
                SoundManager.Instance.PlayMoveSound();

            var place = new Vector3(currentOrder.x, currentOrder.y, currentOrder.z);
            // The start cell is copied before currentOrder changes, so the dust appears where the
            // player left, a third of the move time later.
            DOVirtual.DelayedCall(CalculateMoveTime() / 3f, () => {
                GenerateDustParticle(place, direction);
            });
            canMove = false;
            currentOrder = currentOrder + Extentions.GetPosition(direction);
            Vector3 orderPos = new Vector3(currentOrder.x, transform.position.y, currentOrder.z);
            if (isJumpActivated)
            {
                isJumpActivated = false;
                // The jump adds the direction a second time. If GetPosition returns (1,0,0), a
                // move from (0,0,0) targets (2,0,0), and the apex is one cell back, raised to y 2.
                currentOrder = currentOrder + Extentions.GetPosition(direction);
                orderPos = new Vector3(currentOrder.x, transform.position.y, currentOrder.z);
                Vector3 secondOrder = orderPos - Extentions.GetPosition(direction);
                secondOrder.y = 2f;
                EventManager.TriggerEvent(Events.JUMP, new Model());
                var seq = DOTween.Sequence();
                seq.AppendCallback(() =>
                {
                    SoundManager.Instance.PlayJumpSound();
                }).SetId("Player");
                seq.AppendCallback(() =>
                {
                    SoundManager.Instance.PlayMoveSound();
                }).SetId("Player");
                // Two halves of half the move time each, so a jump takes the same total time as a
                // step while covering two cells.
                seq.Append(transform.DOMove(secondOrder, CalculateMoveTime() / 2f).SetEase(Ease.Linear).SetId("Player"));
                seq.Join(transform.DORotate(Extentions.GetRotation(direction), CalculateMoveTime() / 2f, RotateMode.FastBeyond360).SetId("Player"));
                seq.Append(transform.DOMove(orderPos, CalculateMoveTime() / 2f).SetEase(Ease.Linear).SetId("Player"));
                seq.Join(transform.DORotate(Extentions.GetRotation(direction), CalculateMoveTime() / 2f, RotateMode.FastBeyond360).SetId("Player"));
                seq.SetId("Player");
            }
            else
            {
                SoundManager.Instance.PlayMoveSound();
                transform.DOMove(orderPos, CalculateMoveTime()).SetId("Player");
                transform.DORotate(Extentions.GetRotation(direction), CalculateMoveTime(), RotateMode.FastBeyond360).SetId("Player");
            }

            // Null means no platform at the new cell: physics takes over and the fall is reported.
            // canMove stays false, and the Hit state stops queuing, so no further input runs.
            Platform platform = PathManager.instance.GetPlatformWithOrder(currentOrder);

            if (platform == null)
            {
                //platform yoksa
                rb.isKinematic = false;
                GameManager.instance.gameState = GameStates.Hit;
                trail.Stop();
                EventManager.TriggerEvent(Events.HIT, new OnHitModel("fall"));
            }
            else
            {
                CheckCombo();
                currentIndex = platform.platformIndex;
                currentId = platform.id;
                // Input is allowed again slightly before the tween ends, at 90% of the move time.
                DOVirtual.DelayedCall(CalculateMoveTime() * 0.9f, () => { canMove = true; });
                EventManager.TriggerEvent(Events.PLAYER_MOVE, new OnPlayerMoveModel(currentOrder, PathManager.instance.GetPlatformWithOrder(currentOrder).id));
            }
        }
        else if(!canMove && GameManager.instance.gameState == GameStates.Ongoing)
        {
            // Swipes are queued only in the Ongoing state, not during AI play.
            SwipeCache swipeCache = new SwipeCache(this,direction);
            moveCacheList.Add(swipeCache);
        }
    }

    void GenerateDustParticle(Vector3 order , Directions direction)
    {
        // Dust sits 0.135 above the start cell, is rotated per direction, and returns to the pool
        // after 0.5 s.
        var dustActor = MonoSingleton<ObjectPoolManager>.Instance.GetObjectFromPool("dustParticle", new Vector3(order.x, order.y + 0.135f, order.z), Quaternion.identity);
        dustActor.transform.DORotate(new Vector3(0,Extentions.GetDustRotation(direction),0),0);
        DOVirtual.DelayedCall(0.5f, () =>
        {
            MonoSingleton<ObjectPoolManager>.Instance.ReturnObjectToPool(dustActor);
        });
    }

    /// <summary>
    /// Seconds per cell; for example, PlayerSpeed 4 with multiplier 1 gives 0.25 s. A zero product
    /// yields float infinity.
    /// </summary>
    float CalculateMoveTime()
    {
        return (1f/(GameManager.instance.PlayerSpeed * GameManager.instance.PlayerSpeedMultiplier));
    }
}
