// The start: builds the slot screen the scripts expect, as Unity would load it from its scene, and
// lets a person play it from typed commands. Tests build the screen with this same code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public static class SlotScreen
{
    /// <summary>
    /// Main stops once SceneManager reports any other scene, because another scene has been loaded
    /// from a handler.
    /// </summary>
    public const string Scene = "Slot Screen";
    /// <summary>
    /// Game time run after every command; at the fixed frame step of one thirtieth of a second this
    /// is about 450 frames, enough for the reels to stop and wins to show.
    /// </summary>
    public const float SecondsPerCommand = 15.0f;

    /// <summary>
    /// A null parent makes a root object, and root objects are what SceneManager.LoadScene
    /// destroys.
    /// </summary>
    static GameObject Make(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.parent = parent?.transform;
        return go;
    }

    static TMP_Text Text(string name, GameObject parent, string text = "")
    {
        TMP_Text label = Make(name, parent).AddComponent<TMP_Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// The click handler is stored on the control the way an inspector would wire it; Press calls
    /// it, and Show lists the control only while it is active and interactable.
    /// </summary>
    static T Control<T>(string name, GameObject parent, Action click) where T : Selectable, new()
    {
        T control = Make(name, parent).AddComponent<T>();
        control.onClick = click;
        return control;
    }

    /// <summary>
    /// Loading the scene first destroys every root object from an earlier Build, so calling Build
    /// again starts from an empty screen.
    /// </summary>
    public static GameController Build()
    {
        SceneManager.LoadScene(Scene);
        GameObject prefabs = Make("Prefabs", null);
        // Templates kept under this inactive root get no Awake or Start; copies made by
        // Instantiate under the holder are active and wake at once.
        prefabs.SetActive(false);

        GameObject slotObject = Make("Slot", null);
        SlotCredits credits = slotObject.AddComponent<SlotCredits>();
        // SlotCredits.totalBet looks up Slot on its own object, so both scripts must share this
        // one.
        Slot slot = slotObject.AddComponent<Slot>();
        slot.refs.credits = credits;

        GameObject controller = Make("Game Controller", null);
        controller.AddComponent<AudioSource>();
        // AddComponent wakes the object at once, so GameController's Awake and OnEnable run before
        // any field below is set; only its Start, in the first Engine frame, sees the finished
        // screen.
        GameController game = controller.AddComponent<GameController>();
        game.SlotGame = slot;
        game.Credits = credits;
        // One shared blank clip serves every sound field, since nothing is heard.
        game.ButtonSound = game.ReelsSpinMusic = game.ReelsSpinEnd = game.ReelsStopSound = new AudioClip();
        game.LineWinSound = game.MultiLineWinSound = game.SOUND_MoveUp = new AudioClip();
        game.Voices = new[] { new AudioClip() };
        game.BigWinSounds = new[] { new AudioClip(), new AudioClip(), new AudioClip() };

        game.TicketsText = Text("Credits", null);
        game.BetText = Text("Bet per line", null);
        game.TotalBetText = Text("Total bet", null);
        game.LastWinText = Text("Last win", null);
        game.NextBonusText = Text("Next bonus", null);
        game.LineWinText = Text("Line win", null);
        game.LineWinText.gameObject.AddComponent<CanvasGroup>();
        game.FreeSpinsText = Text("Free spins", Make("Free spins panel", null));
        game.ButtonSpin = Control<Button>("Spin", null, game.CLICK_Spin).gameObject;
        game.Button_RaiseBet = Control<Button>("Raise bet", null, game.CLICK_RaiseBet);
        game.Button_LowerBet = Control<Button>("Lower bet", null, game.CLICK_LowerBet);
        game.AutoSpin = Control<Toggle>("Auto Spin", null, game.CLICK_AutoSpin);
        game.ButtonHelp = Control<Button>("Help", null, game.CLICK_Help).gameObject;
        // Options and Quit are not stored on the controller, which reaches them only through these
        // handlers.
        Control<Button>("Options", null, game.CLICK_Options);
        Control<Button>("Quit", null, game.CLICK_Quit);

        game.HelpWindow = Make("Help window", null);
        game.HelpWindow.AddComponent<AudioSource>();
        HelpWindow help = game.HelpWindow.AddComponent<HelpWindow>();
        help.SOUND_Click = new AudioClip();
        // Both help pages are named "Help", so Show prints each as "Help: …"; each page button is
        // the page's child and is hidden with it.
        help.Page1 = Text("Help", game.HelpWindow, "Line wins pay for 3, 4 or 5 alike from the left, times the bet per line.").gameObject;
        help.Page2 = Text("Help", game.HelpWindow, "3, 4 or 5 Free Spins anywhere give 5, 10 or 15 free spins; 3 Bonus Game symbols start the mini-game.").gameObject;
        Control<Button>("Page 2", help.Page1, help.CLICK_Page2);
        Control<Button>("Page 1", help.Page2, help.CLICK_Page1);
        Control<Button>("Close", game.HelpWindow, help.CLICK_Close);

        game.BigWinWindow = Make("Big win window", null);
        game.BigWinWindow.AddComponent<CanvasGroup>();
        game.BigWinBackground = game.BigWinWindow.AddComponent<Image>();
        game.BigWinTitleText = Text("Big win", game.BigWinWindow);
        game.BigWinAmountText = Text("Big win amount", game.BigWinWindow);
        game.BigWinWindow.SetActive(false);
        game.CoinsBurst = Make("Coins", null).AddComponent<ParticleSystem>();
        game.BackgroundSound = Make("Music", null).AddComponent<AudioSource>();
        game.BackgroundSound.loop = true;
        game.BackgroundSound.Play();

        GameObject miniGame = Make("Mini-game", null);
        game.Minigame = miniGame.AddComponent<MiniGame>();
        game.Minigame.PrizeText = Text("Mini-game", miniGame);
        game.Minigame.ButtonPick = Control<Button>("Pick", miniGame, game.Minigame.CLICK_Pick);
        GameObject adBonus = Make("Ad bonus", null);
        game.AdBonus = adBonus.AddComponent<AdBonusGame>();
        game.AdBonus.AwardText = Text("Ad bonus", adBonus);
        game.Holder = Make("Holder", null);
        // Camera.main and the ad lookup find these objects only by these tags.
        Make("Main Camera", null).AddComponent<Camera>().gameObject.tag = "MainCamera";
        Make("Ads", null).AddComponent<AdViewer>().gameObject.tag = "Ads";

        game.MBPrefab = Make("Message box", prefabs);
        MessageBox box = game.MBPrefab.AddComponent<MessageBox>();
        box.TitleText = Text("Title", game.MBPrefab);
        box.BodyText = Text("Message", game.MBPrefab);
        box.Button1 = Control<Button>("Button 1", game.MBPrefab, box.CLICK_Button1);
        box.Button2 = Control<Button>("Button 2", game.MBPrefab, box.CLICK_Button2);
        // MessageBox.SetButton writes the label onto the button's own TMP_Text, and Label reads it
        // back, so the player types the words shown, such as "OK".
        box.Button1.gameObject.AddComponent<TMP_Text>();
        box.Button2.gameObject.AddComponent<TMP_Text>();

        game.Confetti = Make("Confetti", prefabs);
        game.Confetti.AddComponent<KillObject>();

        game.OptionsScreen = Make("Options screen", prefabs);
        OptionsScreen options = game.OptionsScreen.AddComponent<OptionsScreen>();
        options.MusicToggle = Control<Toggle>("Music", game.OptionsScreen, options.CLICK_Music);
        options.SoundToggle = Control<Toggle>("Sound", game.OptionsScreen, options.CLICK_Sound);
        Control<Button>("Close", game.OptionsScreen, options.CLICK_Close);
        return game;
    }

    /// <summary>
    /// Every control in creation order, hidden ones included; Press and Show filter them.
    /// </summary>
    static IEnumerable<Selectable> Controls()
    {
        return Engine.Objects.Select(o => o.GetComponent<Selectable>()).Where(s => s != null);
    }

    // A button's label is the text on it, or else its name.
    static string Label(Selectable control)
    {
        // An empty text is not null, so a button given the label "" is labelled "" and not by its
        // name.
        return control.GetComponent<TMP_Text>()?.text ?? control.gameObject.name;
    }

    /// <summary>
    /// Presses the button or toggle a player sees with this label, the one opened last if there
    /// are several; returns why not when it is hidden or disabled, else null.
    /// </summary>
    public static string Press(string label)
    {
        // Matching ignores case, so "spin" presses "Spin"; hidden matches are kept here to explain
        // a failure.
        Selectable[] found = Controls().Where(s => string.Equals(Label(s), label, StringComparison.OrdinalIgnoreCase)).ToArray();
        // Objects are appended as they are made, so the last match is the newest, e.g. an opened
        // Options screen's Close is chosen over the Help window's.
        Selectable control = found.LastOrDefault(s => s.gameObject.activeInHierarchy && s.interactable);
        if (control == null)
        {
            // A template under Prefabs counts as a hidden match, so "Button 1" with no box open
            // gives "Button 1 is hidden."
            return found.Any(s => s.gameObject.activeInHierarchy) ? label + " is disabled." : found.Any() ? label + " is hidden." : "There is no " + label + " button.";
        }
        if (control is Toggle toggle)
        {
            // The toggle flips before its handler, because handlers such as
            // OptionsScreen.CLICK_Music read isOn.
            toggle.isOn = !toggle.isOn;
        }
        control.onClick();
        return null;
    }

    /// <summary>Every shown text, then the buttons that can be pressed.</summary>
    public static string Show()
    {
        // Objects carrying a control are left out here, so button labels appear only after
        // "Buttons:"; e.g. a line reads "Credits: 10,000".
        IEnumerable<string> texts = Engine.Objects.Where(o => o.activeInHierarchy && o.GetComponent<Selectable>() == null)
            .Select(o => o.GetComponent<TMP_Text>()).Where(t => t != null && t.text != "").Select(t => t.gameObject.name + ": " + t.text);
        IEnumerable<string> buttons = Controls().Where(s => s.gameObject.activeInHierarchy && s.interactable)
            .Select(s => s is Toggle t ? Label(s) + (t.isOn ? " (on)" : " (off)") : Label(s));
        return string.Join("\n", texts) + "\nButtons: " + string.Join(", ", buttons);
    }

    static void Main()
    {
        Build();
        // One second of frames runs every Start and the first updates before the screen is first
        // printed.
        Engine.Run(1.0f);
        Console.WriteLine(Show());
        string command;
        // ReadLine gives null at the end of input, which ends the game.
        while ((command = Console.ReadLine()) != null)
        {
            command = command.Trim();
            // "wait" presses nothing and only lets game time pass, for auto spins or a showing
            // win.
            if (command != "wait")
            {
                Console.WriteLine(Press(command) ?? "> " + command);
            }
            // Time runs after a failed press too, so the game keeps moving whatever is typed.
            Engine.Run(SecondsPerCommand);
            if (SceneManager.LoadedScene != Scene)
            {
                Console.WriteLine("Loaded scene: " + SceneManager.LoadedScene);
                return;
            }
            Console.WriteLine(Show());
        }
    }
}
