/*
 * Holds settings and timers as static fields shared across scenes, persisted through PlayerPrefs.
 * Load copies back only keys that exist, so a first run keeps the defaults, and turns the Music
 * and Sound flags into the volume floats. Save writes the flags and the daily-bonus time, stored
 * as its tick count in a string. NextAdTimeStamp is not among the saved keys, so it starts five
 * minutes after the class is first used.
 */
using UnityEngine;
using System;
public static class GlobalVars
{
    public static int Purchased = 0;
    public static int Music = 1;
    public static int Sound = 1;

    public static int FirstTime = 1;

    public static float MusicVolume = 1.0f;
    public static float SoundVolume = 1.0f;

    /// <summary>
    /// Set when the class is first used; Load replaces it with the saved value if there is one.
    /// </summary>
    public static DateTime NextDailyBonusTimeStamp = DateTime.Now + new System.TimeSpan(20, 0, 0);
    public static DateTime NextAdTimeStamp = DateTime.Now + new System.TimeSpan(0, 5, 0);

    public static string Notification_DailyBonus = "It's a home run! Your Daily Bonus is here, come and get it!";
    public static string Notification_MissYou = "Take me out to the ball game! Play Batter Up slots again.";

    public static int AskNotifications = 1;
    /// <summary>
    /// Called after each tickets count and timer change; PlayerPrefs.Save writes to storage at
    /// once.
    /// </summary>
    public static void Save()
    {

        PlayerPrefs.SetInt("Purchased", Purchased);
        PlayerPrefs.SetInt("Music", Music);
        PlayerPrefs.SetInt("Sound", Sound);
        PlayerPrefs.SetInt("FirstTime", FirstTime);
        PlayerPrefs.SetString("NextBonus", NextDailyBonusTimeStamp.Ticks.ToString());
        PlayerPrefs.SetInt("AskNotifications", AskNotifications);
        PlayerPrefs.Save();
    }

    public static void Load()
    {

        if (PlayerPrefs.HasKey("AskNotifications"))
        {
            AskNotifications = PlayerPrefs.GetInt("AskNotifications");
        }
       
        if (PlayerPrefs.HasKey("Purchased"))
        {
            Purchased = PlayerPrefs.GetInt("Purchased");
        }
        if (PlayerPrefs.HasKey("Music"))
        {
            Music = PlayerPrefs.GetInt("Music");
        }
        if (PlayerPrefs.HasKey("Sound"))
        {
            Sound = PlayerPrefs.GetInt("Sound");
        }
        if (PlayerPrefs.HasKey("FirstTime"))
        {
            FirstTime = PlayerPrefs.GetInt("FirstTime");
        }
        if (PlayerPrefs.HasKey("NextBonus"))
        {
            string NextTime = PlayerPrefs.GetString("NextBonus");

            long outint;

            // If the string does not parse, outint stays 0 and the time becomes DateTime's
            // minimum, so the bonus is due at once.
            long.TryParse(NextTime, out outint);

            NextDailyBonusTimeStamp = new System.DateTime(outint);
        }

        // Music and Sound act as 0/1 flags, giving volumes of 0.0 or 1.0.
        MusicVolume = Music;
        SoundVolume = Sound;

    }

    public static void RegisterNotifications()
    {
    }

    /// <summary>
    /// Always true, so SetNotifications always reschedules.
    /// </summary>
    public static bool GetNotificationsAllowed()
    {
        return true;
    }

    /// <summary>
    /// Schedules the reminders, replacing those scheduled before: the daily bonus when it is due,
    /// and a miss-you message three days after that.
    /// </summary>
    public static void SetNotifications()
    {
        if (GetNotificationsAllowed())
        {
            LocalNotifications.CancelAll();
            LocalNotifications.Schedule(Notification_DailyBonus, NextDailyBonusTimeStamp);
            LocalNotifications.Schedule(Notification_MissYou, NextDailyBonusTimeStamp + new System.TimeSpan(3, 0, 0, 0));
        }
    }

}
