/*
 * A camera follow rig reached through a static instance. Each frame it smooth-damps toward the
 * target on X and Z, and during Ongoing or AI play it spawns a pooled cloud every two seconds. A
 * hit desaturates the screen through the colour correction effect, and a rewind or a reset
 * restores it. Each player move extends the path so that enough platforms stay ahead.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using DG.Tweening;

public class CameraRig : MonoBehaviour {

    public static CameraRig instance;

    public GameObject cameraObject;
    public ColorCorrectionCurves bustedEffect;

	public Transform target;
    public float smoothTime = 0.3F;
    /// <summary>
    /// SmoothDamp carries this between frames, and resetting it would make the follow start again
    /// from rest.
    /// </summary>
    private Vector3 velocity = Vector3.zero;
    
    private float cloudTimer = 2f;
    private float timer = 0f;  
    
    /// <summary>
    /// Each handler kills the previous tween first, so two tweens never write the saturation at the
    /// same time.
    /// </summary>
    private Tween saturationTween;

    void Awake() {
        instance = this;
    }

    void OnEnable() {
        EventManager.Subscribe(Events.PLAYER_MOVE, OnPlayerMove);
        EventManager.Subscribe(Events.ENTER_HOME_MENU, OnEnterHomeMenu);
        EventManager.Subscribe(Events.EXIT_HOME_MENU, OnExitHomeMenu);
        EventManager.Subscribe(Events.RESET_GAME, OnResetGame);
        
        EventManager.Subscribe(Events.REWIND, OnRewind);
        EventManager.Subscribe(Events.HIT, OnHit);
    }

    void OnDisable() {
        EventManager.Unsubscribe(Events.PLAYER_MOVE, OnPlayerMove);
        EventManager.Unsubscribe(Events.ENTER_HOME_MENU, OnEnterHomeMenu);
        EventManager.Unsubscribe(Events.EXIT_HOME_MENU, OnExitHomeMenu);
        EventManager.Unsubscribe(Events.RESET_GAME, OnResetGame);

        EventManager.Unsubscribe(Events.REWIND, OnRewind);
        EventManager.Unsubscribe(Events.HIT, OnHit);
    }

    void OnRewind(Model obj) {
        saturationTween.Kill(false);
        // Fades saturation from 0 back to 1 over 2 seconds, then turns the effect off.
        saturationTween = DOVirtual.Float(0, 1, 2, (val) => { BustedEffect(val); }).OnComplete(() =>
        {
            bustedEffect.enabled = false;
        });
    } 

    void OnHit(Model obj) {
        bustedEffect.enabled = true;
        saturationTween.Kill(false);
        // The effect is enabled first so that the fade from full colour to grey can be seen.
        saturationTween = DOVirtual.Float(1, 0, 2, (val) => { BustedEffect(val); });
    }

    void OnResetGame(Model obj) {
        timer = 0;

        // Colour is only restored when a hit has left the screen desaturated, and at full
        // saturation nothing is tweened.
        if (bustedEffect.saturation < 1) {
            saturationTween.Kill(false);
            saturationTween= DOVirtual.Float(0, 1, 2, (val) => { BustedEffect(val); }).OnComplete(() =>
            {
                bustedEffect.enabled = false;
            });
        }
    }

    void OnExitHomeMenu(Model obj) {
    }

    void OnEnterHomeMenu(Model obj) {
    }



    void Update () {
        if (target) {
            FollowPlayer ();
        }
     
        // The timer wraps every cloudTimer seconds, sending a cloud, and advances only during Ongoing
        // or AI play.
        if (timer >= cloudTimer) {
            timer = 0;
            MonoSingleton<ObjectPoolManager>.Instance.GetObjectFromPool("cloud", transform.position, Quaternion.identity).GetComponent<CloudActor>().Animate();
        }
 
		if (GameManager.instance.gameState == GameStates.Ongoing ||  GameManager.instance.gameState == GameStates.AI) {
            timer += Time.deltaTime;
        }
    }

	private void CheckBounds () {
        if (Camera.main.WorldToViewportPoint(target.position).z > 8) {
            GameManager.instance.Restart();
        }
    }
    
    private void OnPlayerMove (Model obj) {
        var objModel = (OnPlayerMoveModel) obj;
        // For example, with 100 platforms built and the player on id 80 the difference is 20, so
        // 10 more are added to keep 30 ahead.
        var difference = PathManager.instance.platformCount - objModel.platformId;

        if (30 > difference) {
            for (var i = 0; i < 30 - difference; i++) {
                PathManager.instance.ContinuePath();
            }
        } 
    }

    private void FollowPlayer() {
        var targetPos = target.transform.position;
        var smoothPos = Vector3.SmoothDamp (transform.position, targetPos, ref velocity, smoothTime);
        // Height stays fixed, and only X and Z follow the target.
        transform.position = new Vector3(smoothPos.x, transform.position.y, smoothPos.z);
    }

    public void BustedEffect(float saturation) {
        bustedEffect.saturation = saturation;
    }
}
