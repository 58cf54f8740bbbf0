/*
 * Drives the slot screen: Start subscribes to the static Slot events, and the handlers react to
 * spin start, reel landing, computed and displayed line wins, and spin end. After each round
 * NextSpin picks what follows, in this order: a pending bonus mini-game, a pending ad offer,
 * another spin for free spins or auto-spin, or else re-enabling the bet, spin and help buttons.
 * NeedsMiniGame, NeedsAd, DoneWins and FreeSpins carry state between callbacks, and the paths that
 * close a round (no win, big-win animation, mini-game, ad bonus, skipped offer) end with NextSpin.
 * Update runs the daily-bonus and ad timers kept in GlobalVars.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DigitalRuby.Tween;
using System;
using UnityEngine.SceneManagement;



public class GameController : MonoBehaviour
{

    public Slot SlotGame;
    public SlotCredits Credits;
    public AudioClip ButtonSound;
    public GameObject OptionsScreen;
    public TMP_Text TotalBetText;
    public TMP_Text TicketsText;
    public TMP_Text LineWinText;
    public TMP_Text FreeSpinsText;
    public TMP_Text LastWinText;
    public GameObject ButtonSpin;
    public GameObject ButtonHelp;
    public GameObject HelpWindow;
    public AudioClip ReelsSpinMusic;
    public AudioClip ReelsSpinEnd;
    public AudioClip ReelsStopSound;
    public AudioClip LineWinSound;
    public AudioClip MultiLineWinSound;
    public AudioClip[] Voices;
    public Toggle AutoSpin;
    public GameObject BigWinWindow;
    public Image BigWinBackground;
    public TMP_Text BigWinAmountText;
    public TMP_Text BigWinTitleText;
    public AudioClip[] BigWinSounds;
    public MiniGame Minigame;
    public TMP_Text NextBonusText;
    public GameObject MBPrefab;
    public GameObject Holder;
    public AdBonusGame AdBonus;
    public Button Button_RaiseBet;
    public Button Button_LowerBet;
    public TMP_Text BetText;
    public AudioSource BackgroundSound;
    public ParticleSystem CoinsBurst;
    public AudioClip SOUND_MoveUp;

    public GameObject Confetti;

    AudioSource SoundPlayer;
    /// <summary>
    /// N0 adds group separators and no decimals, so 20000 shows as 20,000 under an English culture.
    /// </summary>
    const string DisplayTickets = "{0:N0}";
    const string DisplayFreeSpins = "Free Spins: {0:N0}";
    const string DisplayWinText = "Line {0} Wins {1:N0}";
    const string DisplayTotalWinText = "Last Win: {0:N0}";
    const string DisplayTotalBetText = "Total Bet: {0:N0}";
    const string DisplayBigWinText = "{0:N0}";
    /// <summary>
    /// Days are not shown, and Update never sets the countdown more than 20 hours ahead; for
    /// example, 19 h 5 min 7 s left shows as "Next Bonus: 19:05:07".
    /// </summary>
    const string DisplayNextBonus = "Next Bonus: {0}:{1:00}:{2:00}";

    

    /// <summary>
    /// These are multiples of the bet per line that lastWin must exceed for the Big, Huge and Epic
    /// celebrations in DisplayWinEffect.
    /// </summary>
    int WINAMOUNT_Big = 40;
    int WINAMOUNT_Huge = 100;
    int WINAMOUNT_Epic = 150;

    /// <summary>
    /// A three-symbol "Bonus Game" win sets this. NextSpin then opens the mini-game before anything
    /// else, and DONE_Minigame clears it.
    /// </summary>
    bool NeedsMiniGame = false;

    bool SpinTillWin = false;


    Color WinTextColor = Color.yellow;
    Color PayTextColor = Color.yellow;

    /// <summary>
    /// Goes false at the first paying line of a round and back to true once the win display has
    /// cycled, so the end-of-round step in OnLineWinDisplayed runs once per round.
    /// </summary>
    bool DoneWins = true;

    /// <summary>
    /// Update sets this when the ad timer expires and an ad is available. NextSpin then shows the
    /// reward offer, behind only a pending mini-game.
    /// </summary>
    bool NeedsAd = false;

    /// <summary>
    /// Minutes between ad offers.
    /// </summary>
    const int NextAdTime = 5;

    /// <summary>
    /// Free spins left. Free Spins line wins raise it, and CLICK_Spin lowers it by one per spin.
    /// </summary>
    int FreeSpins;
    /// <summary>
    /// Used to fade the line-win text in and out through its alpha.
    /// </summary>
    CanvasGroup LineWinTextCG;

    // Use this for initialization
    void Start()
    {

        // Settings load first, so the volumes used by the sounds below come from saved values.
        GlobalVars.Load();


        SoundPlayer = GetComponent<AudioSource>();


        UpdateBetButton();

        // Start throws if no scene object carries the "Ads" tag.
        Ads = GameObject.FindGameObjectWithTag("Ads").GetComponent<AdViewer>();

        HelpWindow.SetActive(false);


        LineWinTextCG = LineWinText.GetComponent<CanvasGroup>();
        LineWinText.gameObject.SetActive(false);
        FreeSpinsText.gameObject.transform.parent.gameObject.SetActive(false);
        LastWinText.text = string.Format(DisplayTotalWinText, 0);

        Minigame.gameObject.SetActive(false);

        // LastTickets starts at 0, so this first readout counts up from 0 to the current total.
        UpdateTickets();
        PlayWinEffectSound();

        // The first ad offer can come five minutes after the screen opens.
        GlobalVars.NextAdTimeStamp = DateTime.Now + new System.TimeSpan(0, NextAdTime, 0);

        UpdateBetButton();

        AdBonus.gameObject.SetActive(false);

        Slot.OnIncrementBetPerLine += BetChanged;
        Slot.OnDecrementBetPerLine += BetChanged;
        Slot.OnLineWinDisplayed += OnLineWinDisplayed;
        Slot.OnReelLand += OnReelLand;
        Slot.OnSpinBegin += OnSpinBegin;
        Slot.OnSpinDone += OnSpinDone;
        Slot.OnLineWinComputed += OnLineWinComputed;
        Slot.OnSpinDoneNoWins += OnSpinDoneNoWins;
        Slot.OnAnticipationScatterBegin += OnAnticipationScatterBegin;
    }

    // The Slot events are static, so the handlers are removed when this screen goes.
    void OnDestroy()
    {
        Slot.OnIncrementBetPerLine -= BetChanged;
        Slot.OnDecrementBetPerLine -= BetChanged;
        Slot.OnLineWinDisplayed -= OnLineWinDisplayed;
        Slot.OnReelLand -= OnReelLand;
        Slot.OnSpinBegin -= OnSpinBegin;
        Slot.OnSpinDone -= OnSpinDone;
        Slot.OnLineWinComputed -= OnLineWinComputed;
        Slot.OnSpinDoneNoWins -= OnSpinDoneNoWins;
        Slot.OnAnticipationScatterBegin -= OnAnticipationScatterBegin;
    }

    public void OnAnticipationScatterBegin(SlotScatterHitData Data)
    {
        // Plays a cue when the Slot signals scatter anticipation; the hit data is not used.
        PlaySound(SOUND_MoveUp);

    }
    public void CLICK_Spin()
    {
        
        // The looped spin music plays on the shared AudioSource at music volume until OnSpinDone
        // stops it. One-shot sounds from PlaySound layer over it.
        SoundPlayer.clip = ReelsSpinMusic;
        SoundPlayer.loop = true;
        SoundPlayer.volume = GlobalVars.MusicVolume;
        SoundPlayer.Play();
        PlaySound(ButtonSound); 


        // Whether the spin is free is judged before the counter drops. For example, with 1 free
        // spin left the spin is free, FreeSpins becomes 0 and the counter panel hides.
        SlotGame.spin(FreeSpins > 0);

        if (FreeSpins > 0)
        {
            FreeSpins -= 1;
            if (FreeSpins > 0)
            {
                FreeSpinsText.text = string.Format(DisplayFreeSpins, FreeSpins);
            } else
            {
                FreeSpinsText.gameObject.transform.parent.gameObject.SetActive(false);
            }
        }

    }

    /// <summary>
    /// The mini-game calls this back with its prize. NeedsMiniGame is cleared first, because
    /// DisplayWinEffect returns false at once while it is set. Adding the prize to lastWin puts it
    /// in both the big-win check and the Last Win label.
    /// </summary>
    public void DONE_Minigame(int AmountWon)
    {
        NeedsMiniGame = false;
        Minigame.gameObject.SetActive(false);
        
        SlotGame.refs.credits.depositCredits(AmountWon);
        UpdateTickets();

        SlotGame.refs.credits.lastWin += AmountWon;
        // A started celebration calls NextSpin at its end, so NextSpin is called here only when
        // none starts.
        if (DisplayWinEffect())
        {

        } else
        {
            NextSpin();
        }

    }

    /// <summary>
    /// The branches are exclusive. A pending ad offer waits until the mini-game reports back
    /// through DONE_Minigame and this runs again, and auto-spin waits until both are handled.
    /// </summary>
    public void NextSpin()
    {
        LastWinText.text = string.Format(DisplayTotalWinText, SlotGame.refs.credits.lastWin);
        UpdateTickets();

        if (NeedsMiniGame) //Display Bonus mini game
        {
            Minigame.gameObject.SetActive(true);
            // The mini-game gets the bet per line and reports its prize to DONE_Minigame.
            Minigame.Begin(DONE_Minigame, SlotGame.refs.credits.betPerLine);
        } 
        else if (NeedsAd)  //Offer an Ad bonus
        {
            GameObject Message1 = Instantiate(MBPrefab, Vector3.zero, Quaternion.identity, Holder.transform);
            Message1.transform.localPosition = Vector3.zero;
            // The answer goes to DONE_MessageBox_Bonus. NeedsAd stays set until that handler or
            // the ad callbacks clear it.
            Message1.GetComponent<MessageBox>().Open("Get a Reward", "Watch a short ad and get up to 25,000!", DONE_MessageBox_Bonus, "Collect", "Skip");
        } 


        else if (FreeSpins > 0 || AutoSpin.isOn) //Repeat spin
        {
            // Auto-spin and free spins loop by calling CLICK_Spin from here, while the buttons
            // stay locked from OnSpinBegin.
            CLICK_Spin();
        } 
        else
        {
            // Only this branch hands control back to the player.
            Button_RaiseBet.interactable = true;
            Button_LowerBet.interactable = true;
            ButtonSpin.GetComponent<Button>().interactable = true;
            ButtonHelp.GetComponent<Button>().interactable = true;

        }


    }

    /// <summary>
    /// The Slot calls this for each winning line once the spin is scored. Awards are booked here,
    /// and display happens in OnLineWinDisplayed. Set names are matched as exact strings against
    /// the Slot's set names.
    /// </summary>
    public void OnLineWinComputed(SlotWinData win)
    {
       

        if ((win.setName == "Free Spins")|| (win.setName == "Bonus Game"))
        {
            // Only three-symbol hits trigger "playwin" here; symbols without an Animator are
            // skipped.
            if (win.matches == 3)
            {
                foreach (GameObject go in win.symbols)
                {
                    if (go.GetComponent<Animator>())
                    {
                        go.GetComponent<Animator>().SetTrigger("playwin");
                    }
                }
            }
        }


        // Awards of 5, 10 or 15 for 3, 4 or 5 matches add to any spins left; for example, 2 left
        // plus a 4-match gives 12. Other match counts add nothing.
        if (win.setName == "Free Spins")
        {
            //Update Free Spins
            if (win.matches == 3)
            {
                FreeSpins += 5;
            }

            if (win.matches == 4)
            {
                FreeSpins += 10;
            }

            if (win.matches == 5)
            {
                FreeSpins += 15;
            }

            // Shows the counter panel that CLICK_Spin hides when the count reaches zero.
            if (FreeSpins > 0)
            {
                FreeSpinsText.gameObject.transform.parent.gameObject.SetActive(true);
                FreeSpinsText.text = string.Format(DisplayFreeSpins, FreeSpins);
            }

            Debug.Log("FreeSpins Earned: " + FreeSpins);
        }

        if (win.setName == "Bonus Game")
        {
            // Only exactly three matches set the flag; four or five on this set do not.
            if (win.matches == 3)
            {
                NeedsMiniGame = true;
            }
            
            Debug.Log("Bonus Game Earned");
        }
    }

    /// <summary>
    /// Both ints are ignored. Stopping SoundPlayer ends the looped spin music.
    /// </summary>
    public void OnSpinDone(int data, int data2)
    {
        

        UpdateTickets();

        SoundPlayer.Stop();

      
    }

    /// <summary>
    /// A round with no win has nothing to display, so it ends here.
    /// </summary>
    public void OnSpinDoneNoWins()
    {
        NextSpin();
    }

    public void OnSpinBegin(SlotWinData data)
    {
        
        GameObject CONF = Instantiate(Confetti, Vector3.zero, Quaternion.identity);
        CONF.transform.localPosition = Confetti.transform.localPosition;

        UpdateTickets();

        // Input stays locked for the round; only the last branch of NextSpin unlocks it.
        Button_RaiseBet.interactable = false;
        Button_LowerBet.interactable = false;
        ButtonSpin.GetComponent<Button>().interactable = false;
        ButtonHelp.GetComponent<Button>().interactable = false;

    }

    public void OnReelLand(int Reel)
    {
         PlaySound(ReelsStopSound);
    }

    /// <summary>
    /// The Slot calls this each time it shows a winning line, with IsFirstLoop true during its
    /// first pass over the wins. Paying lines in that pass fade in the win text and clear DoneWins;
    /// the first call after the pass closes the round.
    /// </summary>
    public void OnLineWinDisplayed(SlotWinData WinData, bool IsFirstLoop)
    {

        UpdateTickets();

        if (IsFirstLoop)
        {
            if ((WinData.setName == "Free Spins") || (WinData.setName == "Bonus Game"))
            {
                foreach (GameObject go in WinData.symbols)
                {
                    if (go.GetComponent<Animator>())
                    {
                        go.GetComponent<Animator>().SetTrigger("playwin");
                    }
                }
            }
        }

        if (IsFirstLoop && (WinData.paid>0))
        {
            DoneWins = false;
            //Win Text
            PlaySound(MultiLineWinSound);
            LineWinText.gameObject.SetActive(true);
            LineWinTextCG.alpha = 0;
            
            if (WinData.setName == "Free Spins")
            {
                //Free Spins
                if (WinData.matches == 3)
                {
                    LineWinText.text = "+ 5 Free Spins";
                } else if (WinData.matches == 4)
                {
                    LineWinText.text = "+ 10 Free Spins";
                } else if (WinData.matches == 5)
                {
                    LineWinText.text = "+ 15 Free Spins";
                }

            } else if (WinData.setName == "Bonus Game")
            {
                //Bonus games
                LineWinText.text = "Bonus Mini-Game!";
            } else
            {
                //Regular symbol winnings
                LineWinText.text = string.Format(DisplayWinText, WinData.lineNumber + 1, WinData.paid);
            }

            
            // Fades the text in over 0.5 s; the fade-out below hides the object again.
            TweenFactory.Tween("LineWinTextCG", 0.0f, 1.0f, 0.5f, TweenScaleFunctions.Linear, (t5) => {
                LineWinTextCG.alpha = t5.CurrentValue;
            }, (t5) => {

                });

        }


        // This runs only when a paying line cleared DoneWins. Setting DoneWins back to true keeps
        // it from repeating while the display keeps cycling.
        if ((DoneWins == false) && (IsFirstLoop==false))
        {
            DoneWins = true;
            // As in DONE_Minigame, a started celebration calls NextSpin itself.
            if (DisplayWinEffect())
            {
                
            } else
            {
                NextSpin();
            }
            TweenFactory.Tween("LineWinTextCG", 1.0f, 0.0f, 0.5f, TweenScaleFunctions.Linear, (t1) => {
                LineWinTextCG.alpha = t1.CurrentValue;
            }, (t1) => {
                LineWinText.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// The bet argument is unused; the labels are re-read from the credits.
    /// </summary>
    public void BetChanged(int Bet)
    {
        UpdateBetButton();
    }

    /// <summary>
    /// The ad bonus game calls this back, and the ad timer restarts at NextAdTime minutes and is
    /// saved. A prize above zero is credited, and the next round starts after a one-second tween
    /// used only as a delay. Zero or less starts the mini-game with a fixed bet of 25, whose result
    /// arrives in DONE_Minigame.
    /// </summary>
    public void DONE_AdBonus(int Amount)
    {

        GlobalVars.NextAdTimeStamp = DateTime.Now + new System.TimeSpan(0, NextAdTime, 0);
        GlobalVars.Save();

        NeedsAd = false;
        BackgroundSound.Play();
        BackgroundSound.volume = GlobalVars.SoundVolume;

        print("Ad Bonus: " + Amount);
        if (Amount > 0)
        {
            SlotGame.refs.credits.depositCredits(Amount);
            UpdateTickets();

             
             TweenFactory.Tween("NextSpinWait", 1.0f, 0.0f, 1.0f, TweenScaleFunctions.Linear, (t5) => {
                
                   
                }, (t5) => {
                    NextSpin();
               });
        } else
        {
            print("Starting ad bonus minigame");
            Minigame.Begin(DONE_Minigame, 25);
        }

    }

    /// <summary>
    /// Credits the daily 20,000 whatever Answer holds, then reschedules notifications for the new
    /// bonus time.
    /// </summary>
    public void DONE_MessageBox(int Answer)
    {
       SlotGame.refs.credits.depositCredits(20000);
       UpdateTickets();

        
        GlobalVars.SetNotifications();
    }

    // Update is called once per frame
    void Update()
    {


        // When the bonus is due, the next one is set 20 hours ahead and saved before the box
        // opens, so the box opens once per expiry.
        if (GlobalVars.NextDailyBonusTimeStamp.Ticks < DateTime.Now.Ticks)
        {
            
            GlobalVars.NextDailyBonusTimeStamp = DateTime.Now + new TimeSpan(20, 0, 0);
            GlobalVars.Save();

            GlobalVars.SetNotifications();

            GameObject Message1 = Instantiate(MBPrefab, Vector3.zero, Quaternion.identity, Holder.transform);
            Message1.transform.localPosition = Vector3.zero;
            Message1.GetComponent<MessageBox>().Open("Daily Bonus", "You have been awarded 20,000. Collect more every day!", DONE_MessageBox, "Collect", string.Empty);
        }

        // The time left until the bonus; for example, 2 h 3 min 4 s shows as "Next Bonus:
        // 2:03:04".
        long lDifference = GlobalVars.NextDailyBonusTimeStamp.Ticks - DateTime.Now.Ticks;
        TimeSpan TS = TimeSpan.FromTicks(lDifference);



        NextBonusText.text = string.Format(DisplayNextBonus, TS.Hours,TS.Minutes, TS.Seconds);
      



        // With an ad available, the offer is flagged for NextSpin and the timer sits one minute
        // ahead. Without one, the check waits another NextAdTime minutes.
        if (GlobalVars.NextAdTimeStamp.Ticks < DateTime.Now.Ticks)
        {
            if (NeedsAd == false)
            {

                GlobalVars.NextAdTimeStamp = DateTime.Now + new System.TimeSpan(0, 1, 0);
                if (Ads.GetAdAvailable()==true)
                {
                    NeedsAd = true;
                } else
                {
                    GlobalVars.NextAdTimeStamp = DateTime.Now + new System.TimeSpan(0, NextAdTime, 0);
                }
            }
        }
    }

    void FixedUpdate()
    {

    }

    /// <summary>
    /// Sets the label to the new total at once, then counts from the previous value to it over 0.5
    /// s, for example 1,000 up to 1,250. GlobalVars is saved when the count ends, and LastTickets
    /// keeps the value between calls.
    /// </summary>
    void UpdateTickets()
    {
        int OldTickets = LastTickets;
        LastTickets = SlotGame.refs.credits.totalCreditsReadout();
        TicketsText.text = string.Format(DisplayTickets, LastTickets);

        TweenFactory.Tween("DecTickets", OldTickets, LastTickets, 0.5f, TweenScaleFunctions.Linear, (t2) => {

            OldTickets = (int)t2.CurrentValue;
            TicketsText.text = string.Format(DisplayTickets, OldTickets);
        }, (t2) => {

            GlobalVars.Save();
        });
    }

    /// <summary>
    /// One-shot effects share SoundPlayer at sound volume. The voice clips play the same way
    /// through PlayWinEffectSound, while the big-win clips call PlayOneShot directly at music
    /// volume.
    /// </summary>
    void PlaySound(AudioClip Which)
    {
        SoundPlayer.PlayOneShot(Which, GlobalVars.SoundVolume);
    }

    /// <summary>
    /// Called after each bet change and at start.
    /// </summary>
    void UpdateBetButton()
    {
        TotalBetText.text = string.Format(DisplayTotalBetText, SlotGame.refs.credits.totalBet() );
        BetText.text = SlotGame.refs.credits.betPerLine.ToString();
    }

    public void CLICK_Options()
    {
        PlaySound(ButtonSound);
        
        // A new options screen object is spawned on each click.
        Instantiate(OptionsScreen);
    }

    public void CLICK_Quit()
    {
        PlaySound(ButtonSound);
        SceneManager.LoadScene("Title Screen");
    }

    void PlayStopSound()
    {
        SoundPlayer.PlayOneShot(ReelsStopSound, GlobalVars.SoundVolume);
    }

    AdViewer Ads;

    /// <summary>
    /// The AdViewer calls this after an ad, and NeedsAd is cleared either way. A watched ad starts
    /// the ad bonus game, which continues in DONE_AdBonus; otherwise the round carries on.
    /// </summary>
    public void OnAdComplete(bool Succeeded)
    {
        if (Succeeded)
        {
            AdBonus.Begin(DONE_AdBonus); //If we watched an ad, we get an ad bonus game
            NeedsAd = false;

        } else
        {
            BackgroundSound.Play();
            BackgroundSound.volume = GlobalVars.SoundVolume;
            NeedsAd = false; //Otherwise we just play like normal
            NextSpin();
        }
       
    }
    public void DONE_MessageBox_Bonus(int Answer)
    {
        if (Answer == 1)
        {
            // Background music stops while the ad plays and is restarted in DONE_AdBonus, in
            // OnAdComplete when the ad fails, or on skip.
            BackgroundSound.Stop(); //Initialize the ad
            Ads.ViewAd(OnAdComplete);

            

        } else
        {
            BackgroundSound.Play();
            BackgroundSound.volume = GlobalVars.SoundVolume;

            NeedsAd = false;
            GlobalVars.NextAdTimeStamp = DateTime.Now + new System.TimeSpan(0, NextAdTime, 0);
            GlobalVars.Save();
            NextSpin();
        }
        
    }

    /// <summary>
    /// DisplayWinEffect copies lastWin here, and the count-up tweens in ProcessBigWinWindow read
    /// it.
    /// </summary>
    int TotalWin = 0;

    /// <summary>
    /// Returns true when a celebration starts, whose animation then calls NextSpin, so callers must
    /// not. Returns false at once while a mini-game is pending, so NextSpin can open it. Thresholds
    /// are strict: with bet 10, a win of 1,501 is Epic, 1,001 is Huge, 401 is Big and exactly 400
    /// is none. BigWinSounds needs at least three clips.
    /// </summary>
    bool DisplayWinEffect()
    {
        if (NeedsMiniGame)
        {
            return false;
        }

        int Bet = SlotGame.refs.credits.betPerLine;
        TotalWin = SlotGame.refs.credits.lastWin;
        Debug.Log("Last Win: " + TotalWin);
        // Tiers are checked from the largest down, so each win gets only its highest one.
        if (TotalWin > (WINAMOUNT_Epic * Bet))
        {
            SoundPlayer.PlayOneShot(BigWinSounds[2], GlobalVars.MusicVolume);
            BigWinTitleText.text = "EPIC Win!";
            ProcessBigWinWindow();
            return true;
        } else if (TotalWin > (WINAMOUNT_Huge * Bet))
        {
            SoundPlayer.PlayOneShot(BigWinSounds[1], GlobalVars.MusicVolume);
            BigWinTitleText.text = "HUGE Win!";
            ProcessBigWinWindow();
            return true;
        }
        else if (TotalWin > (WINAMOUNT_Big * Bet))
        {
            SoundPlayer.PlayOneShot(BigWinSounds[0], GlobalVars.MusicVolume);
            BigWinTitleText.text = "Big Win!";
            ProcessBigWinWindow();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Chains tweens, each started from the previous one's completion callback: a 0.25 s fade, grow
    /// and full turn in; a 1 s count-up of the amount from 0 to TotalWin; a 2 s tween used only as
    /// a pause; and a 0.25 s fade, shrink and turn out. Then the window hides and NextSpin runs.
    /// </summary>
    void ProcessBigWinWindow()
    {

        GameObject CONF = Instantiate(Confetti, Vector3.zero, Quaternion.identity);
        CONF.transform.localPosition = Confetti.transform.localPosition;


        BigWinWindow.SetActive(true);
        BigWinAmountText.text = "0";

        PlayWinEffectSound();

        CoinsBurst.Play(true);

        // The lambdas capture these, and each update rewrites every component before applying
        // them.
        Vector3 Scale = Vector3.zero;
        Vector3 Rot = Vector3.zero;

        TweenFactory.Tween("BWinFadeIn", 0.0f, 1.0f, 0.25f, TweenScaleFunctions.Linear, (t2) => {
            BigWinWindow.GetComponent<CanvasGroup>().alpha = t2.CurrentValue;
            Scale.x = (t2.CurrentValue);
            Scale.y = (t2.CurrentValue);
            Scale.z = (t2.CurrentValue);
            BigWinWindow.transform.localScale = Scale;

            Rot.z = 360.0f * t2.CurrentValue;
            BigWinWindow.transform.eulerAngles = Rot;
           
        }, (t2) => {
            // Clears the rotation left after the full turn.
            BigWinWindow.transform.eulerAngles = Vector3.zero;



            TweenFactory.Tween("BFlashWinWait", 0.0f, TotalWin, 1.0f, TweenScaleFunctions.Linear, (t1) => {
                BigWinAmountText.text = string.Format(DisplayBigWinText, (int)t1.CurrentValue);

            }, (t1) => {
                TweenFactory.Tween("BFlashWinWait2", 0.0f, TotalWin, 2.0f, TweenScaleFunctions.Linear, (t4) => {


                }, (t4) => {

                    TweenFactory.Tween("BFlashWin", 1.0f, 0.0f, 0.25f, TweenScaleFunctions.Linear, (t3) => {
                        BigWinWindow.GetComponent<CanvasGroup>().alpha = t3.CurrentValue;
                        Scale.x = (t3.CurrentValue);
                        Scale.y = (t3.CurrentValue);
                        Scale.z = (t3.CurrentValue);
                        BigWinWindow.transform.localScale = Scale;

                        Rot.z = 360.0f * t3.CurrentValue;
                        BigWinWindow.transform.eulerAngles = Rot;
                        
                    }, (t3) => {
                        BigWinWindow.transform.eulerAngles = Vector3.zero;
                        BigWinWindow.SetActive(false);
                        NextSpin();
                    });
                });


            });

        });



      
    }
    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to Length-1.
    /// An empty Voices array throws.
    /// </summary>
    void PlayWinEffectSound()
    {
        SoundPlayer.PlayOneShot(Voices[UnityEngine.Random.Range(0, Voices.Length)], GlobalVars.SoundVolume);
    }


    int LastTickets;

    //Buttons
    public void CLICK_RaiseBet()
    {
        PlaySound(ButtonSound);
        // Bet limits are left to SlotCredits; the labels show whatever value it then holds.
        Credits.incBetPerLine();
        
        UpdateBetButton();
    }

    public void CLICK_LowerBet()
    {
        PlaySound(ButtonSound);
        Credits.decBetPerLine();
     
        UpdateBetButton();
    }

    /// <summary>
    /// Only plays the click; NextSpin reads the Toggle's state.
    /// </summary>
    public void CLICK_AutoSpin()
    {
        
        PlaySound(ButtonSound);
        
    }

    public void CLICK_Help()
    {
        HelpWindow.SetActive(true);
        PlaySound(ButtonSound);
    }
}
