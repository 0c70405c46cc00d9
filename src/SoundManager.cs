/*
 * Plays sound effects and applies a mute flag saved in ObscuredPrefs to every source's volume.
 * Event handlers and direct calls all go through PlaySound. PlaySound swaps the clip on a shared
 * AudioSource, so a new sound on moveSource cuts off whatever was playing there.
 */
using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine;



public class SoundManager : MonoBehaviour {



    public static SoundManager Instance;



    public AudioSource moveSource, jumpSource, coinSource, rocketSource, musicSource;



    public AudioClip moveClip, jumpClip, coinClip, musicClip, damageClip, rocketClip, rewindClip;



    public bool IsSoundsMuted;



    void Awake() {

        Instance = this;

    }



    /// <summary>
    /// A saved mute flag is flipped back to false so that ToggleSound can flip it to true, which
    /// also resaves it and zeroes the volumes.
    /// </summary>
    void Start() {

        IsSoundsMuted = ObscuredPrefs.GetBool("IsSoundsMuted");

        if (IsSoundsMuted) {

            IsSoundsMuted = !IsSoundsMuted;

            ToggleSound();

            UiManager.instance.MainMenuSoundImage.sprite = UiManager.instance.soundOffSprite;

            UiManager.instance.PauseMenuSoundImage.sprite = UiManager.instance.pauseMenuSoundOffSprite;



        }

    }



    void OnEnable() {

        EventManager.Subscribe(Events.HIT, OnHit);

        EventManager.Subscribe(Events.COIN_PICKUP, OnCoinPickup);

    }



    void OnDisable() {

        EventManager.Unsubscribe(Events.HIT, OnHit);

        EventManager.Unsubscribe(Events.COIN_PICKUP, OnCoinPickup);

    }



    void OnJump(Model obj) {

        PlaySound(moveSource, jumpClip);

    }



    void OnCoinPickup(Model obj) {

        PlaySound(coinSource, coinClip);

    }



    /// <summary>
    /// Only a hit labelled "enemy" makes a sound.
    /// </summary>
    void OnHit(Model obj) {

        OnHitModel hitObj = (OnHitModel)obj;



        if (hitObj.hit == "enemy") {

            PlaySound(moveSource, damageClip);

        }



    }



    public void PlayMoveSound() {

        PlaySound(moveSource, moveClip);

    }



    public void PlayJumpSound() {

        PlaySound(jumpSource, jumpClip);

    }



    void OnPlayerMove(Model obj) {

        PlaySound(moveSource, moveClip);

    }



    public void OnRocket() {

        PlaySound(rocketSource, rocketClip);

    }



    /// <summary>
    /// Pitch is drawn between 0.95 and 1.05 for each play, and the clip replaces the one already on
    /// the source.
    /// </summary>
    public void PlaySound(AudioSource audioSource, AudioClip clip) {

        audioSource.pitch = UnityEngine.Random.Range(0.95f, 1.05f);

        audioSource.clip = clip;

        audioSource.Play();

    }



    public void PlaySound(AudioSource audioSource) {

        audioSource.pitch = UnityEngine.Random.Range(0.95f, 1.05f);

        audioSource.Play();

    }



    /// <summary>
    /// Music returns at 0.35 and the other sources at full volume; the flag is saved on every
    /// toggle.
    /// </summary>
    public void ToggleSound() {

        IsSoundsMuted = !IsSoundsMuted;

        ObscuredPrefs.SetBool("IsSoundsMuted", IsSoundsMuted);

        ObscuredPrefs.Save();



        moveSource.volume = (IsSoundsMuted ? 0 : 1);

        musicSource.volume = IsSoundsMuted ? 0 : .35f;

        coinSource.volume = (IsSoundsMuted ? 0 : 1);

        rocketSource.volume = (IsSoundsMuted ? 0 : 1);

        jumpSource.volume = (IsSoundsMuted ? 0 : 1);

    }



    public void OnRewind() {

        PlaySound(moveSource, rewindClip);

    }



}
