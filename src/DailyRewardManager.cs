/*
 * Grants a daily coin reward from a saved play date and a streak count kept in ObscuredPrefs. On
 * Start, DayCheck compares the saved date with now. A gap of one day or more advances the streak,
 * capped at 7, and calls GiveGift. A gap of two or more days first resets the streak to 1.
 * GiveGift saves the new coin total, then tweens the displayed total and sets the state to Menu,
 * which EndAnim waits for before returning to the main menu.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardManager : MonoBehaviour
{
    public UIDayReward[] UIDailyList;
    public Text rewardText, totalCoinText;
    public Animator animator;



    private void Start()
    {
        DayCheck();
        totalCoinText.text = ObscuredPrefs.GetInt(Prefs.PLAYER_COIN).ToString();
    }
    public void DayCheck()
    {

        string playDate = ObscuredPrefs.GetString(Prefs.PLAY_DATE, string.Empty);
        if (playDate != string.Empty)
        {
            DateTime oldDate = Convert.ToDateTime(playDate);
            DateTime currentDate = DateTime.Now;


            TimeSpan difference = currentDate.Subtract(oldDate);

            // difference.Days counts whole elapsed 24-hour spans, not calendar days, so returning
            // after 23 hours gives no reward.
            if (difference.Days >= 2)
            {
                ObscuredPrefs.SetInt(Prefs.DAY_STREAK, 1);
                ObscuredPrefs.Save();
            }


            if (difference.Days >= 1)
            {
                string newDate = Convert.ToString(currentDate);
                // For example, a stored streak of 3 pays 150 coins and saves 4. Once the streak
                // reaches 7 it stays 7, so every later day pays 350.
                int dayStreak = ObscuredPrefs.GetInt(Prefs.DAY_STREAK, 1);
                ObscuredPrefs.SetString(Prefs.PLAY_DATE, newDate);
                ObscuredPrefs.SetInt(Prefs.DAY_STREAK, Math.Min(dayStreak + 1, 7));
                ObscuredPrefs.Save();

                NotificationManager.instance.SetNotification();
                GiveGift(dayStreak);
            }
        }
        else
        {
            // The first run only records the date and gives no gift.
            NotificationManager.instance.SetNotification();
            string newDate = Convert.ToString(DateTime.Now);
            ObscuredPrefs.SetString(Prefs.PLAY_DATE, newDate);
            ObscuredPrefs.Save();
        }
    }

    private void GiveGift(int streak)
    {
        DOVirtual.DelayedCall(0.1f, () =>
        {
            GameManager.instance.gameState = GameStates.Reward;
        });

        UiManager.instance.ShowAndHidePanels(UiManager.instance.DailyRewardMenu, UiManager.instance.MainMenu);

        rewardText.text = (streak * 50).ToString();

        for (int i = 0; i < UIDailyList.Length; i++)
        {
            // Earlier days unlock at once. Today's slot, index streak - 1, unlocks only after the
            // count-up animation.
            if (i < streak - 1)
            {
                UIDailyList[i].Unlock();
            }
        }
        int newCoin = ObscuredPrefs.GetInt(Prefs.PLAYER_COIN);
        newCoin += (streak * 50);

        float oldCoin = ObscuredPrefs.GetInt(Prefs.PLAYER_COIN);
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(1f);
        seq.AppendCallback(() =>
        {
            animator.Play("coin");
        });
        seq.Append(
        DOVirtual.Float(oldCoin, newCoin, 2f, val =>
        {
            totalCoinText.text = ((int)val).ToString();

        })
        );

        seq.AppendCallback(() =>
        {
            UIDailyList[streak - 1].Unlock();
        });
        seq.OnComplete(() =>
        {
            GameManager.instance.gameState = GameStates.Menu;
        });
        // Coins are saved before the sequence plays, so the award is kept even if the animation is
        // cut short.
        ObscuredPrefs.SetInt(Prefs.PLAYER_COIN, newCoin);
        ObscuredPrefs.Save();
    }

    public void EndAnim()
    {
        if (GameManager.instance.gameState == GameStates.Menu)
        {
            UiManager.instance.ShowAndHidePanels(UiManager.instance.MainMenu, UiManager.instance.DailyRewardMenu);
            GameManager.instance.gameState = GameStates.MainMenu;
        }
    }
}
