/*
 * Runs xUnit tests that build the slot screen, press its buttons by label, advance time with
 * Engine.Run and check the readouts, windows, credits and saved settings. Each test calls Open
 * first, which writes the saved settings, points PlayerPrefs at them and builds the screen. Press
 * then checks that each press is accepted and lets time pass. Fixed strings in SlotGame.Strips,
 * AdBonus.Awards and Minigame.Multipliers fix the outcomes, so the expected balances follow from a
 * 10000 starting balance and a 5-line bet.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in and the game keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SlotScreenTests
{
    /// <summary>
    /// Losing reels: each reel shows one symbol, and reels 1 and 2 differ, so no line starts a run;
    /// the tests rely on such spins paying nothing.
    /// </summary>
    static readonly string[] NoWin = { "A", "B", "A", "B", "A" };
    /// <summary>
    /// xUnit makes a new instance for each test, so each test writes its own temporary settings
    /// file.
    /// </summary>
    readonly string Prefs = Path.GetTempFileName();
    GameController Game;

    // Builds the screen as the start does, on saved settings holding these lines.
    void Open(params string[] saved)
    {
        File.WriteAllLines(Prefs, saved);
        PlayerPrefs.FilePath = Prefs;
        // This is only the value used when the saved lines hold no NextBonus; the daily bonus
        // test's NextBonus=0 replaces it.
        GlobalVars.NextDailyBonusTimeStamp = DateTime.Now.AddHours(20);
        Game = SlotScreen.Build();
        // After this second the start has finished, so the bonus countdown reads 19:59:xx.
        Engine.Run(1.0f);
    }

    void Press(string label, float seconds = 0.1f)
    {
        // SlotScreen.Press returns null when the press is handled, or a reason such as "Spin is
        // disabled." when it is refused.
        Assert.Null(SlotScreen.Press(label));
        Engine.Run(seconds);
    }

    int Credits => Game.Credits.totalCreditsReadout();
    bool SpinEnabled => Game.ButtonSpin.GetComponent<Button>().interactable;

    static MessageBox MessageBoxShown()
    {
        // SingleOrDefault gives null when no box is visible and throws if two are.
        return Engine.Objects.Select(o => o.GetComponent<MessageBox>()).SingleOrDefault(b => b != null && b.gameObject.activeInHierarchy);
    }

    [Fact]
    public void OpeningLoadsTheSettingsShowsTheReadoutsAndHidesTheWindows()
    {
        Open("Music=0", "Credits=1234");
        Assert.Equal(0.0f, GlobalVars.MusicVolume);
        Assert.Equal("1,234", Game.TicketsText.text);
        Assert.Equal("1", Game.BetText.text);
        // The total bet is the bet per line times five lines: 1 gives 5, 10 gives 50, 9 gives 45.
        Assert.Equal("Total Bet: 5", Game.TotalBetText.text);
        Assert.Equal("Last Win: 0", Game.LastWinText.text);
        Assert.Matches(@"^Next Bonus: 19:59:\d\d$", Game.NextBonusText.text);
        Assert.All(new[] { Game.HelpWindow, Game.Minigame.gameObject, Game.AdBonus.gameObject, Game.FreeSpinsText.transform.parent.gameObject, Game.LineWinText.gameObject },
            window => Assert.False(window.activeInHierarchy));
    }

    [Fact]
    public void HelpOpensOnPageOneSwitchesPagesClosesAndReopens()
    {
        Open();
        HelpWindow help = Game.HelpWindow.GetComponent<HelpWindow>();
        Press("Help");
        Assert.True(help.Page1.activeInHierarchy && !help.Page2.activeInHierarchy);
        Press("Page 2");
        Assert.True(help.Page2.activeInHierarchy && !help.Page1.activeInHierarchy);
        Press("Page 1");
        Assert.True(help.Page1.activeInHierarchy && !help.Page2.activeInHierarchy);
        Press("Close");
        Assert.False(Game.HelpWindow.activeInHierarchy);
        Press("Help");
        Assert.True(Game.HelpWindow.activeInHierarchy);
    }

    [Fact]
    public void QuitLoadsTheTitleScreenAndEndsTheSlotScreen()
    {
        Open();
        Press("Quit");
        Assert.Equal("Title Screen", SceneManager.LoadedScene);
        // A destroyed Unity object converts to false, so this shows the screen itself was torn
        // down.
        Assert.False((bool)Game);
        Assert.Empty(Engine.Objects);
    }

    [Fact]
    public void SavedSettingsSurviveARestartAndAnUnreadableBonusTimeIsDueAtOnce()
    {
        PlayerPrefs.FilePath = Prefs;
        DateTime next = new DateTime(2030, 1, 2, 3, 4, 5);
        (GlobalVars.Purchased, GlobalVars.Music, GlobalVars.Sound, GlobalVars.FirstTime, GlobalVars.AskNotifications, GlobalVars.NextDailyBonusTimeStamp) = (1, 0, 0, 0, 0, next);
        GlobalVars.Save();
        (GlobalVars.Purchased, GlobalVars.Music, GlobalVars.Sound, GlobalVars.FirstTime, GlobalVars.AskNotifications, GlobalVars.NextDailyBonusTimeStamp) = (0, 1, 1, 1, 1, DateTime.Now);
        // The path is set again before Load so the values are read back from the file Save wrote.
        PlayerPrefs.FilePath = Prefs;
        GlobalVars.Load();
        Assert.Equal((1, 0, 0, 0, 0, next), (GlobalVars.Purchased, GlobalVars.Music, GlobalVars.Sound, GlobalVars.FirstTime, GlobalVars.AskNotifications, GlobalVars.NextDailyBonusTimeStamp));
        Assert.Equal(0.0f, GlobalVars.SoundVolume);

        // A NextBonus value that cannot be parsed loads as DateTime.MinValue, which puts the daily
        // bonus in the past.
        File.WriteAllText(Prefs, "NextBonus=unreadable");
        PlayerPrefs.FilePath = Prefs;
        GlobalVars.Load();
        Assert.Equal(DateTime.MinValue, GlobalVars.NextDailyBonusTimeStamp);
    }

    [Fact]
    public void ConfettiDestroysItselfAfterItsKillTime()
    {
        Open();
        Game.SlotGame.Strips = NoWin;
        Press("Spin");
        GameObject confetti = Engine.Objects.Single(o => o.GetComponent<KillObject>() != null && o.activeInHierarchy);
        // With the 0.1 s from the press, the confetti is still alive at 3.9 s and gone by 4.2 s.
        Engine.Run(3.8f);
        Assert.True((bool)confetti);
        Engine.Run(0.3f);
        Assert.False((bool)confetti);
    }

    [Fact]
    public void SpinTakesTheBetLandsTheReelsPaysItsLinesInTurnAndTheBalanceIsKept()
    {
        Open();
        // Every line reads A A A B B, so each of the five lines pays 5 for three A from the left:
        // 9995 + 25 = 10020.
        Game.SlotGame.Strips = new[] { "A", "A", "A", "B", "B" };
        Press("Spin");
        Assert.Equal(9995, Credits);
        // While the reels turn, Spin is refused with a reason rather than queued.
        Assert.Equal("Spin is disabled.", SlotScreen.Press("Spin"));
        // At 2.4 s the win is already credited, before the line wins are shown one per second.
        Engine.Run(2.3f);
        Assert.Equal(10020, Credits);
        Assert.Equal("Line 1 Wins 5", Game.LineWinText.text);
        Engine.Run(1.0f);
        Assert.Equal("Line 2 Wins 5", Game.LineWinText.text);
        Engine.Run(5.0f);
        Assert.Equal("Last Win: 25", Game.LastWinText.text);
        Assert.Equal("10,020", Game.TicketsText.text);
        Assert.True(SpinEnabled);

        PlayerPrefs.FilePath = Prefs;
        // Rebuilding from the same file without rewriting it shows that the balance was saved.
        Game = SlotScreen.Build();
        Engine.Run(1.0f);
        Assert.Equal("10,020", Game.TicketsText.text);
    }

    [Fact]
    public void BetChangesWithinItsBounds()
    {
        Open();
        // The bet per line cannot go below 1.
        Press("Lower bet");
        Assert.Equal("1", Game.BetText.text);
        // Twelve raises from 1 would reach 13, but the bet stops at 10.
        for (int i = 0; i < 12; i++)
        {
            Press("Raise bet");
        }
        Assert.Equal("10", Game.BetText.text);
        Assert.Equal("Total Bet: 50", Game.TotalBetText.text);
        Press("Lower bet");
        Assert.Equal("Total Bet: 45", Game.TotalBetText.text);
    }

    [Fact]
    public void FreeSpinsFromScattersAnywhereAreCountedFreeAndChained()
    {
        Open();
        // F sits at a different place on reels 1, 3 and 5, so scatters count wherever they land on
        // a reel.
        Game.SlotGame.Strips = new[] { "FAB", "C", "BFA", "D", "ABF" };
        Press("Spin", 2.3f);
        Assert.Equal("+ 5 Free Spins", Game.LineWinText.text);
        Assert.Equal("Free Spins: 5", Game.FreeSpinsText.text);
        // The strips are swapped before the free spins start, so all five of them lose.
        Game.SlotGame.Strips = NoWin;
        Engine.Run(1.0f);
        Assert.Equal("Free Spins: 4", Game.FreeSpinsText.text);
        Engine.Run(12.0f);
        Assert.False(Game.FreeSpinsText.transform.parent.gameObject.activeInHierarchy);
        // The assertion expects 9997, two above the 9995 left after the paid spin, with no bet
        // taken for the five free spins.
        Assert.Equal(9997, Credits);
        Assert.True(SpinEnabled);
    }

    [Fact]
    public void BigWinShowsItsTitleCountsUpAndPlayGoesOn()
    {
        Open();
        Game.SlotGame.Strips = new[] { "E", "E", "E", "E", "E" };
        Press("Spin", 8.8f);
        Assert.True(Game.BigWinWindow.activeInHierarchy);
        Assert.Equal("EPIC Win!", Game.BigWinTitleText.text);
        Assert.Equal("1,000", Game.BigWinAmountText.text);
        Assert.True(Game.CoinsBurst.isPlaying);
        Engine.Run(3.0f);
        Assert.False(Game.BigWinWindow.activeInHierarchy);
        Assert.True(SpinEnabled);
    }

    [Fact]
    public void AutoSpinKeepsSpinningWhileItIsOn()
    {
        Open();
        Game.SlotGame.Strips = NoWin;
        Press("Auto Spin");
        // A balance at or below 9985 means at least three 5-credit spins ran without further
        // presses.
        Press("Spin", 6.0f);
        Assert.True(Credits <= 9985);
        // After Auto Spin is switched off, 2.5 s lets the spin in progress end; the next 3 s must
        // leave the balance unchanged.
        Press("Auto Spin", 2.5f);
        int credits = Credits;
        Engine.Run(3.0f);
        Assert.Equal(credits, Credits);
        Assert.True(SpinEnabled);
    }

    [Fact]
    public void LinesPayOnlyFromTheLeftAndAShortBalanceRefusesTheSpin()
    {
        Open();
        // Four A in reels 2 to 5 pay nothing, because a run has to start on reel 1.
        Game.SlotGame.Strips = new[] { "B", "A", "A", "A", "A" };
        Press("Spin", 2.5f);
        Assert.Equal(9995, Credits);
        Assert.Equal("Last Win: 0", Game.LastWinText.text);

        // A negative deposit leaves 4 credits, one short of the 5-credit total bet; the press is
        // accepted but no spin starts.
        Game.Credits.depositCredits(4 - 9995);
        Press("Spin", 2.5f);
        Assert.Equal(4, Credits);
        Assert.True(SpinEnabled);
    }

    [Fact]
    public void ThreeBonusSymbolsOpenTheMiniGameWithTheBetPerLineAsStake()
    {
        Open();
        Game.SlotGame.Strips = new[] { "A", "GBC", "GBC", "GBC", "B" };
        // A single multiplier makes the pick always give 7.
        Game.Minigame.Multipliers = new[] { 7 };
        Press("Raise bet");
        Press("Spin", 2.3f);
        Assert.Equal("Bonus Mini-Game!", Game.LineWinText.text);
        Engine.Run(1.0f);
        Assert.True(Game.Minigame.gameObject.activeInHierarchy);
        Press("Pick", 2.1f);
        Assert.False(Game.Minigame.gameObject.activeInHierarchy);
        // One raise makes the bet 2 per line, so the spin costs 10 and the pick pays 2 × 7 = 14;
        // with the other 10 the last win reads 24.
        Assert.Equal(10000 - 10 + 10 + 14, Credits);
        Assert.Equal("Last Win: 24", Game.LastWinText.text);
    }

    [Fact]
    public void DailyBonusIsCollectedOnceAndSchedulesTheReminders()
    {
        Open("NextBonus=0");
        MessageBox box = MessageBoxShown();
        Assert.Equal("Daily Bonus", box.TitleText.text);
        Assert.False(box.Button2.gameObject.activeInHierarchy);
        Press("Collect", 1.0f);
        Assert.False((bool)box);
        // Collecting adds 20000 to the 10000 start.
        Assert.Equal(30000, Credits);
        DateTime next = GlobalVars.NextDailyBonusTimeStamp;
        Assert.InRange(next, DateTime.Now.AddHours(19.9), DateTime.Now.AddHours(20));
        // Collecting schedules two reminders: the daily bonus at the next bonus time and a second
        // one three days later.
        Assert.Equal(new[] { (GlobalVars.Notification_DailyBonus, next), (GlobalVars.Notification_MissYou, next.AddDays(3)) }, LocalNotifications.Scheduled);

        PlayerPrefs.FilePath = Prefs;
        Game = SlotScreen.Build();
        Engine.Run(1.0f);
        // Reopening keeps the saved bonus time and shows no box, so the bonus cannot be collected
        // twice.
        Assert.Equal(next, GlobalVars.NextDailyBonusTimeStamp);
        Assert.Null(MessageBoxShown());
    }

    void OfferAd()
    {
        // DateTime.MinValue makes the ad offer due, so it appears after the next losing spin.
        GlobalVars.NextAdTimeStamp = DateTime.MinValue;
        Game.SlotGame.Strips = NoWin;
        Press("Spin", 2.5f);
        Assert.Equal("Get a Reward", MessageBoxShown().TitleText.text);
    }

    [Fact]
    public void AdRewardPaysItsAwardOrPlaysTheMiniGameAndSkipWaitsFiveMinutes()
    {
        Open();
        Game.AdBonus.Awards = new[] { 3000 };
        OfferAd();
        Press("Collect");
        // The background sound stops while the ad bonus window is open.
        Assert.False(Game.BackgroundSound.isPlaying);
        Assert.True(Game.AdBonus.gameObject.activeInHierarchy);
        Engine.Run(3.5f);
        Assert.Equal(9995 + 3000, Credits);
        Assert.True(Game.BackgroundSound.isPlaying && SpinEnabled);

        // An award of 0 sends the reward into the mini-game instead of paying credits.
        Game.AdBonus.Awards = new[] { 0 };
        Game.Minigame.Multipliers = new[] { 4 };
        OfferAd();
        Press("Collect", 2.1f);
        Assert.False(Game.AdBonus.gameObject.activeInHierarchy);
        Press("Pick", 6.0f);
        // 12990 is the 12995 from the first reward less the 5-credit bet of this test's second
        // spin.
        Assert.Equal(12990 + 100, Credits);

        OfferAd();
        Press("Skip");
        Assert.True(Game.BackgroundSound.isPlaying && SpinEnabled);
        // Skipping moves the next offer five minutes ahead.
        Assert.InRange(GlobalVars.NextAdTimeStamp, DateTime.Now.AddMinutes(4.9), DateTime.Now.AddMinutes(5));
    }

    [Fact]
    public void OptionsSwitchTheSavedMusicAndSoundFlags()
    {
        GlobalVars.Music = GlobalVars.Sound = 1;
        Open();
        Press("Options");
        Press("Music");
        Press("Sound");
        // Each toggle sets both the flag and its volume, so off means 0 and 0.0.
        Assert.Equal((0, 0.0f, 0, 0.0f), (GlobalVars.Music, GlobalVars.MusicVolume, GlobalVars.Sound, GlobalVars.SoundVolume));
        // The toggle is written to the settings file at once.
        Assert.Contains("Music=0", File.ReadAllLines(Prefs));
        Press("Music");
        Assert.Equal(1, GlobalVars.Music);
        Press("Close");
        Assert.DoesNotContain(Engine.Objects, o => o.GetComponent<OptionsScreen>() != null && o.activeInHierarchy);
    }

    [Fact]
    public void ASecondScreenAfterTheFirstHandlesEachSlotEventOnce()
    {
        Open();
        // The first screen is not ended, yet each Slot event must still hold exactly one handler
        // after the second build.
        Open();
        Delegate[] events = { Slot.OnSpinBegin, Slot.OnReelLand, Slot.OnAnticipationScatterBegin, Slot.OnLineWinComputed, Slot.OnSpinDone,
            Slot.OnSpinDoneNoWins, Slot.OnLineWinDisplayed, Slot.OnIncrementBetPerLine, Slot.OnDecrementBetPerLine };
        Assert.All(events, handlers => Assert.Single(handlers.GetInvocationList()));
    }
}
