/*
 * Chaser that follows the platform path behind the player. It stays hidden until the first
 * PLAYER_MOVE event (in the tutorial, the move onto platform id 8), then drops in after a delay
 * and walks from platform to platform via ContinuePath. ContinuePath asks PathManager for the next
 * platform after currentId and reschedules itself at EnemySpeed. Touching the player kills every
 * "Enemy" and "Player" tween and raises HIT. Reset and rewind restore the kinematic trigger state
 * and wait for the next player move before moving again.
 */
using UnityEngine;
using DG.Tweening;

public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Grid position of the platform most recently targeted; a rewind moves the enemy back there.
    /// </summary>
    public Vector3 currentOrder;
    /// <summary>
    /// Id of the platform most recently targeted. It is passed to GetNextPlatformForEnemy, and
    /// PlatformActor reads it to cull platforms far behind.
    /// </summary>
    public int currentId;

    public MeshRenderer meshRenderer;
    public Rigidbody rb;
    public BoxCollider boxCollider;

    private void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
        rb = GetComponent<Rigidbody>();
        boxCollider = GetComponent<BoxCollider>();
        currentId = 0;
    }

    private void OnEnable()
    {
        EventManager.Subscribe(Events.PLAYER_MOVE, OnPlayerMove);
        EventManager.Subscribe(Events.RESET_GAME, OnResetGame);
    }

    private void OnDisable()
    {
        EventManager.Unsubscribe(Events.PLAYER_MOVE, OnPlayerMove);
        EventManager.Unsubscribe(Events.RESET_GAME, OnResetGame);
    }

    /// <summary>
    /// Puts the enemy back above the start, hidden, as a kinematic trigger. It resubscribes to
    /// PLAYER_MOVE because OnPlayerMove unsubscribes itself on the first move.
    /// </summary>
    private void OnResetGame(Model obj)
    {
        transform.position = new Vector3(0, 4, 0);
        currentId = 0;
        currentOrder = Vector3.zero;
        rb.useGravity = false;
        rb.isKinematic = true;
        boxCollider.isTrigger = true;
        rb.velocity = Vector3.zero;
        transform.rotation = Quaternion.identity;
        meshRenderer.enabled = false;
        EventManager.Subscribe(Events.PLAYER_MOVE, OnPlayerMove);
    }

    /// <summary>
    /// Freezes physics and restores the trigger, then waits for the next player move to resume the
    /// path from currentOrder.
    /// </summary>
    public void OnRewind()
    {
        rb.useGravity = false;
        rb.isKinematic = true;
        rb.velocity = Vector3.zero;
        boxCollider.isTrigger = true;
        EventManager.Subscribe(Events.PLAYER_MOVE, OnRewindContinue);
        
    }

    private void OnRewindContinue(Model obj)
    {
        // One-shot handler: it removes itself, so only the first move after a rewind resumes the
        // chase.
        EventManager.Unsubscribe(Events.PLAYER_MOVE, OnRewindContinue);
        meshRenderer.enabled = true;
        transform.DOMove(new Vector3(currentOrder.x, 0.45f, currentOrder.z), 0.3f).SetId("Enemy");
        DOVirtual.DelayedCall(0.5f,ContinuePath).SetId("Enemy");
    }

    /// <summary>
    /// The cast assumes PLAYER_MOVE carries an OnPlayerMoveModel. Either branch unsubscribes, so
    /// the chase starts once per reset.
    /// </summary>
    private void OnPlayerMove(Model obj)
    {
        OnPlayerMoveModel playerMoveModel = (OnPlayerMoveModel)obj;
        if (TutorialManager.instance && playerMoveModel.platformId == 8)
        {
            EventManager.Unsubscribe(Events.PLAYER_MOVE, OnPlayerMove);
            DOVirtual.DelayedCall(1,StartMoving).SetId("Enemy");
        }
        else if(!TutorialManager.instance)
        {
            EventManager.Unsubscribe(Events.PLAYER_MOVE, OnPlayerMove);
            DOVirtual.DelayedCall(1,StartMoving).SetUpdate(false).SetId("Enemy");
        }
    }

    private void Start()
    {
        meshRenderer.enabled = false;
    }

    void StartMoving()
    {
        meshRenderer.enabled = true;
        if (TutorialManager.instance)
        {
            // The zero-duration move snaps the enemy to height 2 at z 3, then it drops to ground
            // height 0.45 in 0.3 s. Setting currentId to 5 makes the path lookup continue from
            // there.
            transform.DOMove(new Vector3(0, 2, 3), 0).SetId("Enemy");
            transform.DOMove(new Vector3(0, 0.45f, 3), 0.3f).SetId("Enemy");
            DOVirtual.DelayedCall(1, ContinuePath).SetId("Enemy");
            currentId = 5;
        }
        else
        {
            transform.DOMove(new Vector3(0, 0.45f, 0), 0.3f).SetId("Enemy");
            DOVirtual.DelayedCall(0.5f, ContinuePath).SetId("Enemy");
        }
    }

    public void ContinuePath()
    {
        Platform platform = PathManager.instance.GetNextPlatformForEnemy(currentId);
        if(platform != null)
        {
            currentOrder = platform.order;
            currentId = platform.id;
            var moveOrder = new Vector3(currentOrder.x, 0.45f, currentOrder.z);
            // Each step lasts 1/EnemySpeed seconds; for example, EnemySpeed 2 gives 0.5 s per
            // platform. Its completion calls ContinuePath again, forming the walking loop until
            // the "Enemy" tweens are killed.
            transform.DOMove(moveOrder, 1f / GameManager.instance.EnemySpeed).OnComplete(ContinuePath).SetId("Enemy");
            transform.DORotate(Extentions.GetRotation(Extentions.GetDirection(transform.position, moveOrder)), 1f / GameManager.instance.EnemySpeed,RotateMode.FastBeyond360).SetId("Enemy");
            EventManager.TriggerEvent(Events.ENEMY_MOVE, new Model());
        } 
        else
        {
            // When no next platform is returned, it waits one step time and asks again instead of
            // stopping.
            DOVirtual.DelayedCall(1f / GameManager.instance.EnemySpeed, ContinuePath).SetId("Enemy");
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        // The state check makes the hit fire once. Setting Hit also stops Player.Update from
        // replaying queued moves.
        if(other.gameObject.tag == "Player" && GameManager.instance.gameState != GameStates.Hit)
        {
            DOTween.Kill("Enemy");
            DOTween.Kill("Player");
            GameManager.instance.gameState = GameStates.Hit;
            other.gameObject.GetComponent<Rigidbody>().isKinematic = false;
            // Dividing by deltaTime scales the impulse with frame time; at 60 fps (deltaTime ≈
            // 0.0167) the force is about 600.
            other.gameObject.GetComponent<Rigidbody>().AddExplosionForce(10f / Time.deltaTime, other.contacts[0].point, 5f);
            EventManager.TriggerEvent(Events.HIT, new OnHitModel("enemy"));
        }
    }

    /// <summary>
    /// While the enemy is a trigger, the first player contact turns it into a solid, gravity-driven
    /// body, so later contacts reach OnCollisionEnter.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            rb.isKinematic = false;
            rb.useGravity = true;
            boxCollider.isTrigger = false;
        }
    }
}
