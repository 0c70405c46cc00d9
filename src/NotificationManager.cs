/*
 * Schedules one local daily-reward notification a day ahead, quoting the stored day streak, or 1
 * when none is saved.
 */
using NotificationSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class NotificationManager : MonoBehaviour {

    public static NotificationManager instance;

    private void Awake()
    {
        instance = this;
	}

    public void SetNotification()
    {
        LocalNotification.SendNotification(1, 86400000 /*MS IN 24 HRS*/, "Daily Reward", "Get free coins and keep your " + ObscuredPrefs.GetInt(Prefs.DAY_STREAK, 1) + " day streak!", new Color32(0xff, 0x44, 0x44, 255), true, false, true, "app_icon");
    }
}
