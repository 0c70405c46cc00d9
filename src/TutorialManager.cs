/*
 * Drives an on-screen finger hint that walks a new player through a fixed series of moves. Each
 * player-move event advances tutorialStatus, hides the current hint and schedules the next swipe
 * or touch animation one second later through delayedTween. A double tap at status 7 advances the
 * count instead of a move. Reset and end-of-game events restart the count at zero. When a move
 * reports platform id 13 or more, a saved flag ends the tutorial and the component removes itself.
 */
using UnityEngine;
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;

public class TutorialManager : MonoBehaviour
{
    public static TutorialManager instance;
    public Vector3[] platformOrders;
    public GameObject finger;
    public GameObject dots;
    public GameObject dots2;
    public GameObject dotParticle;
    int currentId;
    /// <summary>
    /// Step counter that picks the next hint: 0 after Awake or a reset, raised by every move and by
    /// a double tap at 7.
    /// </summary>
    public int tutorialStatus;
    /// <summary>
    /// Looping hint animation currently playing; HideFingerSwipe kills it before a new one is
    /// built.
    /// </summary>
    Sequence seq;
    /// <summary>
    /// Pending one-second call that will start the next hint; it is killed before a new one is
    /// assigned, so a late call cannot show a stale hint.
    /// </summary>
    Tween delayedTween;
    
    private void Awake()
    {
        instance = this;

        tutorialStatus = 0;
    }

    void Start()
    {
        // Reads the flag that OnPlayerMove saves on finishing; if it is unset, the game is started
        // at once through the play-button path.
        if(ObscuredPrefs.GetBool("TutorialFinished") == true)
        {
            this.enabled = false;
            Destroy(this);
        }
        else
        {
            UiManager.instance.OnPlayButtonClick();
        }
    }

    private void OnEnable()
    {
        EventManager.Subscribe(Events.PLAYER_MOVE, OnPlayerMove);
        EventManager.Subscribe(Events.DOUBLE_TAP, OnDoubleTap);
        EventManager.Subscribe(Events.EXIT_HOME_MENU, OnResetGame);
        EventManager.Subscribe(Events.END_GAME, OnResetGame);
        EventManager.Subscribe(Events.ENTER_HOME_MENU, OnHomeMenu);
    }

    /// <summary>
    /// Mirrors OnEnable exactly; Destroy(this) disables the component, so all five handlers are
    /// removed when the tutorial ends.
    /// </summary>
    private void OnDisable()
    {
        EventManager.Unsubscribe(Events.PLAYER_MOVE, OnPlayerMove);
        EventManager.Unsubscribe(Events.DOUBLE_TAP, OnDoubleTap);
        EventManager.Unsubscribe(Events.EXIT_HOME_MENU, OnResetGame);
        EventManager.Unsubscribe(Events.END_GAME, OnResetGame);
        EventManager.Unsubscribe(Events.ENTER_HOME_MENU, OnHomeMenu);
    }

    private void OnHomeMenu(Model obj)
    {

    }

    void OnResetGame(Model obj)
    {
        HideFingerSwipe();
        tutorialStatus = 0;
        // After a reset, the first hint appears one second later as a rightward swipe.
        delayedTween = DOVirtual.DelayedCall(1.0f, () => ShowFingerSwipe(new Vector3(-0.3f, 2f, -3.8f), new Vector3(2.4f, 2f, -0.9f), true));
    }

    void OnDoubleTap(Model obj)
    {
        // Status 7 is the touch hint from ShowFingerTouch, so a double tap counts as that step.
        // Example: after the double tap the status is 8, the next move makes 9, which has no case,
        // so the swipe scheduled here keeps looping until the move after that reaches 10.
        if(tutorialStatus == 7)
        {
            HideFingerSwipe();
            tutorialStatus++;
            delayedTween.Kill();
            delayedTween = DOVirtual.DelayedCall(1.0f, () => ShowFingerSwipe(new Vector3(0, 2f, -5f), new Vector3(-2.5f, 2f, -2.5f), false));
        }
    }

    void OnPlayerMove(Model obj)
    {
        OnPlayerMoveModel model = (OnPlayerMoveModel)obj;
        currentId = model.platformId;
        // Incremented before the switch, so the first move after a reset runs case 1.
        tutorialStatus++;

        // Values with no case (9, or above 13) leave the current hint running.
        switch (tutorialStatus)
        {
            case 1:
                HideFingerSwipe();
                delayedTween.Kill();
                delayedTween = DOVirtual.DelayedCall(1.0f, () => ShowFingerSwipe(new Vector3(2.4f, 2f, -0.9f), new Vector3(-0.3f, 2f, -3.8f), true));
                break;
            case 2:
                HideFingerSwipe();
                delayedTween.Kill();
                delayedTween = DOVirtual.DelayedCall(1.0f, () => ShowFingerSwipe(new Vector3(2.4f, 2f, -0.9f), new Vector3(-0.3f, 2f, -3.8f), true));
                break;
            case 3:
                HideFingerSwipe();
                delayedTween.Kill();
                delayedTween = DOVirtual.DelayedCall(1.0f, () => ShowFingerSwipe(new Vector3(-0.3f, 2f, -3.8f), new Vector3(2.4f, 2f, -0.9f), true));
                break;
            case 4:
                HideFingerSwipe();
                delayedTween.Kill();
                delayedTween = DOVirtual.DelayedCall(1.0f, () => ShowFingerSwipe(new Vector3(-2.5f, 2f, -2.5f), new Vector3(0, 2f, -5f), false));
                break;
            case 5:
                HideFingerSwipe();
                delayedTween.Kill();
                delayedTween = DOVirtual.DelayedCall(1.0f, () => ShowFingerSwipe(new Vector3(0, 2f, -5f), new Vector3(-2.5f, 2f, -2.5f), false));
                break;
            case 6:
                HideFingerSwipe();
                delayedTween.Kill();
                delayedTween = DOVirtual.DelayedCall(1.0f, () => ShowFingerSwipe(new Vector3(0, 2f, -5f), new Vector3(-2.5f, 2f, -2.5f), false));
                break;
            case 7:
                HideFingerSwipe();
                delayedTween.Kill();
                delayedTween = DOVirtual.DelayedCall(1.0f, () => ShowFingerTouch());
                break;
            case 8:
                HideFingerSwipe();
                delayedTween.Kill();
                delayedTween = DOVirtual.DelayedCall(1.0f, () => ShowFingerSwipe(new Vector3(0, 2f, -5f), new Vector3(-2.5f, 2f, -2.5f), false));
                break;
            case 10:
                HideFingerSwipe();
                delayedTween.Kill();
                delayedTween = DOVirtual.DelayedCall(1.0f, () => ShowFingerSwipe(new Vector3(-0.3f, 2f, -3.8f), new Vector3(2.4f, 2f, -0.9f), true));
                break;
            case 11:
                HideFingerSwipe();
                delayedTween.Kill();
                delayedTween = DOVirtual.DelayedCall(1.0f, () => ShowFingerSwipe(new Vector3(-0.3f, 2f, -3.8f), new Vector3(2.4f, 2f, -0.9f), true));
                break;
            case 12:
                HideFingerSwipe();
                delayedTween.Kill();
                delayedTween = DOVirtual.DelayedCall(1.0f, () => ShowFingerSwipe(new Vector3(-0.3f, 2f, -3.8f), new Vector3(2.4f, 2f, -0.9f), true));
                break;
            case 13:
                HideFingerSwipe();
                delayedTween.Kill();
                break;
        }

        // Completion depends on the platform reached, not on tutorialStatus.
        if(model.platformId >= 13)
        {
            ObscuredPrefs.SetBool("TutorialFinished", true);
            ObscuredPrefs.Save();
            GameManager.instance.CoinChance = 10f;
            GameManager.instance.PickupChance = 1.5f;
            // Removes only this component; the saved flag makes Start remove it again on later
            // runs.
            Destroy(this);
        }
    }

    private void ShowFingerSwipe(Vector3 from, Vector3 to, bool toRight)
    {
        // The swipe direction only selects which animator state plays; the path itself comes from
        // from and to.
        var animName = toRight ? "click" : "clickInversed";

        // One loop: restart the animation, hide the particle, jump to from with a zero-length
        // move, show the finger, wait 1 s, show the particle, glide to to over 1 s; SetLoops(-1)
        // repeats it every 2 s until killed.
        seq = DOTween.Sequence();
        seq.AppendCallback(() => finger.GetComponent<Animator>().Play(animName, -1, 0f));
        seq.AppendCallback(() => dotParticle.SetActive(false));
        seq.Append(finger.transform.DOLocalMove(from, 0f));
        seq.AppendCallback(() => finger.SetActive(true));
        seq.AppendInterval(1f);
        seq.AppendCallback(() => dotParticle.SetActive(true));
        seq.Append(finger.transform.DOLocalMove(to, 1f));
        seq.SetLoops(-1);
    }

    /// <summary>
    /// Taps at one fixed point, looping every 1.3 s; the particle stays off.
    /// </summary>
    void ShowFingerTouch()
    {
        seq = DOTween.Sequence();
        seq.AppendCallback(() => dotParticle.SetActive(false));
        seq.Append(finger.transform.DOLocalMove(new Vector3(1.5f, 2f, -3.8f), 0.0f));
        seq.AppendCallback(() => finger.SetActive(true));
        seq.AppendCallback(() => finger.GetComponent<Animator>().Play("clickLoop", -1, 0f));
        seq.AppendInterval(1.3f);
        seq.SetLoops(-1);
    }

    /// <summary>
    /// Kills both the pending call and the running loop, so a hint scheduled earlier cannot
    /// reappear after hiding.
    /// </summary>
    void HideFingerSwipe()
    {
        delayedTween.Kill();
        seq.Kill();
        finger.SetActive(false);
        dots.SetActive(false);
        dots2.SetActive(false);
    }
}
