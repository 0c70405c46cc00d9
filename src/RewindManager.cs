/*
 * Records player and enemy poses every tick and, on a rewind, plays the player back through them
 * before play resumes. OnTick pushes the newest snapshot to the front of both lists and keeps
 * twenty. OnRewind turns that history into a DOTween sequence, and its completion handler puts
 * both characters back on platforms found through PathManager. RESET_GAME empties the history.
 */
using System;

using System.Collections.Generic;

using System.Linq;

using UnityEngine;

using DG.Tweening;



public class RewindManager : MonoBehaviour {



    public static RewindManager instance;



    /// <summary>
    /// Newest first; here CurrentID holds the player's currentIndex, which is later matched to a
    /// platform's platformIndex.
    /// </summary>
    public List<RewindData> playerRewindData;



    /// <summary>
    /// Grows in step with the player list; here CurrentID holds the enemy's main-path number.
    /// </summary>
    public List<RewindData> enemyRewindData;



    void Awake() {

        instance = this;



        playerRewindData = new List<RewindData>();

        enemyRewindData = new List<RewindData>();

    }



    void OnEnable() {



        EventManager.Subscribe(Events.TICK, OnTick);

        EventManager.Subscribe(Events.RESET_GAME, OnReset);

        EventManager.Subscribe(Events.REWIND, OnRewind);

    }



    void OnDisable() {

        EventManager.Unsubscribe(Events.TICK, OnTick);

        EventManager.Unsubscribe(Events.RESET_GAME, OnReset);

        EventManager.Unsubscribe(Events.REWIND, OnRewind);

    }



    /// <summary>
    /// Each snapshot adds a 0.1 s move with its rotation joined, so twenty snapshots replay in 2 s,
    /// newest to oldest. The kinematic body and the cleared move cache keep physics and queued
    /// moves off the player during the tween.
    /// </summary>
    void OnRewind(Model obj) {



        GameManager.instance.gameState = GameStates.Rewind;



        DOTween.Kill("Enemy");

        DOTween.Kill("Player");



        Time.timeScale = 1;

        SoundManager.Instance.OnRewind();



        Player player = GameManager.instance.Player;

        Enemy enemy = GameManager.instance.Enemy;



        Sequence seq = DOTween.Sequence();



        player.rb.isKinematic = true;

        player.moveCacheList.Clear();

        enemy.OnRewind();

        enemy.GetComponent<BoxCollider>().enabled = false;



        for (int i = 0; i < playerRewindData.Count; i++) {

            seq.Append(player.transform.DOMove(playerRewindData[i].position, 0.1f).SetEase(Ease.Linear));

            seq.Join(player.transform.DORotateQuaternion(playerRewindData[i].rotation, 0.1f).SetEase(Ease.Linear));

        }



        enemy.transform.DOBlendableMoveBy(new Vector3(0, 4, 0), 0.5f).OnComplete(() => enemy.meshRenderer.enabled = false);



        seq.SetEase(Ease.Linear);

        seq.OnComplete(() => OnRewindComplete());

    }



    /// <summary>
    /// Runs when the replay ends, placing both characters on platforms that still exist in
    /// PathManager's list.
    /// </summary>
    void OnRewindComplete() {



        Player player = GameManager.instance.Player;

        Enemy enemy = GameManager.instance.Enemy;



        // The last entry is the oldest snapshot, at most 20 ticks back.
        player.currentIndex = playerRewindData[playerRewindData.Count - 1].CurrentID;

        var platformWithLastData = PathManager.instance.platformList.Where(x => x.platformIndex == playerRewindData[playerRewindData.Count - 1].CurrentID).FirstOrDefault();

        player.currentOrder = platformWithLastData.order;

        player.currentId = platformWithLastData.id;



        // The enemy lands five main-path numbers behind the player, clamped at 0 and no farther
        // ahead than at its oldest snapshot. A player on 12 whose enemy was then on 9 puts the enemy
        // on 7.
        enemy.currentId = Math.Max((player.currentId - 5), 0);

        enemy.currentId = Math.Min(enemyRewindData[enemyRewindData.Count - 1].CurrentID, enemy.currentId);

        enemy.currentOrder = PathManager.instance.platformList.Where(x => x.id == enemy.currentId && x.line.isMainPath).FirstOrDefault().order;



        player.transform.DOMove(new Vector3(player.currentOrder.x, 0.45f, player.currentOrder.z), 0.1f).SetEase(Ease.Linear);

        // The enemy reappears instantly 4 units above its platform; its collider comes back only
        // when the zero-length rotation tween completes.
        enemy.transform.DOMove(new Vector3(enemy.currentOrder.x, 4f, enemy.currentOrder.z), 0);



        player.transform.DORotate(new Vector3(

            player.transform.eulerAngles.x.GetNearestRotation(),

            player.transform.eulerAngles.y.GetNearestRotation(),

            player.transform.eulerAngles.z.GetNearestRotation()),

        0.1f).SetEase(Ease.Linear);

        enemy.transform.DORotateQuaternion(Quaternion.identity, 0).OnComplete(() => enemy.GetComponent<BoxCollider>().enabled = true);



        // The true flag makes both delays ignore Time.timeScale.
        DOVirtual.DelayedCall(0.5f, () => {

            GameManager.instance.gameState = GameStates.Ongoing;

        }, true);



        DOVirtual.DelayedCall(0.5f, () => {

            player.canMove = true;

        }, true);



    }



    void OnReset(Model obj) {



        playerRewindData.Clear();

        enemyRewindData.Clear();

    }



    /// <summary>
    /// Inserting at 0 keeps the newest first, and trimming from index 20 drops the oldest. Both
    /// lists trim together because they always grow together.
    /// </summary>
    void OnTick(Model obj) {



        playerRewindData.Insert(0, new RewindData(GameManager.instance.Player.transform.position, GameManager.instance.Player.transform.rotation, GameManager.instance.Player.currentIndex, GameManager.instance.Player.currentOrder));

        enemyRewindData.Insert(0, new RewindData(GameManager.instance.Enemy.transform.position, GameManager.instance.Enemy.transform.rotation, GameManager.instance.Enemy.currentId, GameManager.instance.Enemy.currentOrder));



        if (playerRewindData.Count > 20) {

            playerRewindData.RemoveRange(20, playerRewindData.Count - 20);

            enemyRewindData.RemoveRange(20, enemyRewindData.Count - 20);

        }

    }

}
