// Replacement for the third-party slot-machine engine GameController drives: Slot, SlotCredits,
// SlotWinData and SlotScatterHitData, with only the members it calls. The reels are not drawn;
// the symbols on screen go to the log after each spin.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>A kind of symbol; pays are what 3, 4 and 5 alike pay, times the bet per line.</summary>
public class SymbolSet
{
    public string name;
    public bool scatter;
    public int[] pays;

    public SymbolSet(string name, bool scatter, params int[] pays)
    {
        this.name = name;
        this.scatter = scatter;
        this.pays = pays;
    }
}

public class SlotWinData
{
    public string setName;
    public int matches;
    public List<GameObject> symbols;
    public int paid;
    public int lineNumber;
}

public class SlotScatterHitData
{
    public string setName;
    public int reel;
}

public class Slot : MonoBehaviour
{
    public class References
    {
        public SlotCredits credits;
    }

    public References refs = new References();

    public static Action<SlotWinData> OnSpinBegin;
    public static Action<int> OnReelLand;
    public static Action<SlotScatterHitData> OnAnticipationScatterBegin;
    public static Action<SlotWinData> OnLineWinComputed;
    public static Action<int, int> OnSpinDone;
    public static Action OnSpinDoneNoWins;
    public static Action<SlotWinData, bool> OnLineWinDisplayed;
    public static Action<int> OnIncrementBetPerLine;
    public static Action<int> OnDecrementBetPerLine;

    // A reel strip names its symbols by letter: 'A' is Sets[0], 'B' Sets[1] and so on.
    public SymbolSet[] Sets =
    {
        new SymbolSet("Baseball", false, 5, 10, 25),
        new SymbolSet("Glove", false, 5, 15, 40),
        new SymbolSet("Bat", false, 10, 25, 60),
        new SymbolSet("Cap", false, 15, 40, 100),
        new SymbolSet("Home Run", false, 25, 75, 200),
        new SymbolSet("Free Spins", true, 2, 5, 10),
        new SymbolSet("Bonus Game", true, 5),
    };

    // "Bonus Game" (G) stands on reels 2 to 4 only, and no scatter twice in three rows of a strip.
    public string[] Strips =
    {
        "AABCAFDBAECABDAFBCAE",
        "BAGCABDAFCBAEGBDACBA",
        "CABGADBFACEBAGCBDAFB",
        "ABDGACBFAEBCGADBAFCB",
        "BACFADBCAEBADFCBAECA",
    };

    // Each payline names the row it takes on each reel, top row 0.
    public int[][] Paylines =
    {
        new[] { 1, 1, 1, 1, 1 },
        new[] { 0, 0, 0, 0, 0 },
        new[] { 2, 2, 2, 2, 2 },
        new[] { 0, 1, 2, 1, 0 },
        new[] { 2, 1, 0, 1, 2 },
    };

    public int Rows = 3;
    public float ReelStopTime = 0.4f;
    public float WinShowTime = 1.0f;

    GameObject[,] SymbolObjects;
    int[] Stops;
    int Landed;
    bool Spinning;
    bool Anticipated;
    float Timer;
    List<SlotWinData> Wins = new List<SlotWinData>();
    int WinsShown;

    void Awake()
    {
        SymbolObjects = new GameObject[Strips.Length, Rows];
        Stops = new int[Strips.Length];
        for (int reel = 0; reel < Strips.Length; reel++)
        {
            for (int row = 0; row < Rows; row++)
            {
                SymbolObjects[reel, row] = new GameObject("Symbol");
                SymbolObjects[reel, row].transform.parent = transform;
                SymbolObjects[reel, row].AddComponent<Animator>();
            }
        }
    }

    public void spin(bool freeSpin)
    {
        if (Spinning)
        {
            return;
        }
        if (!freeSpin)
        {
            if (refs.credits.totalCreditsReadout() < refs.credits.totalBet())
            {
                Debug.Log("Not enough credits for a spin.");
                return;
            }
            refs.credits.depositCredits(-refs.credits.totalBet());
        }
        refs.credits.lastWin = 0;
        Wins = new List<SlotWinData>();
        Spinning = true;
        Anticipated = false;
        Landed = 0;
        Timer = 0;
        OnSpinBegin?.Invoke(null);
    }

    char Symbol(int reel, int row)
    {
        return Strips[reel][(Stops[reel] + row) % Strips[reel].Length];
    }

    SymbolSet SetOf(char symbol)
    {
        return Sets[symbol - 'A'];
    }

    void Update()
    {
        Timer += Time.deltaTime;
        if (Spinning && Timer >= ReelStopTime)
        {
            Timer = 0;
            Land(Landed++);
        }
        else if (!Spinning && Wins.Count > 0 && Timer >= WinShowTime)
        {
            Timer = 0;
            ShowNextWin();
        }
    }

    void Land(int reel)
    {
        Stops[reel] = UnityEngine.Random.Range(0, Strips[reel].Length);
        for (int row = 0; row < Rows; row++)
        {
            SymbolObjects[reel, row].name = SetOf(Symbol(reel, row)).name;
        }
        OnReelLand?.Invoke(reel);

        if (reel < Strips.Length - 1)
        {
            foreach (SymbolSet set in Sets.Where(s => s.scatter))
            {
                if (!Anticipated && ScatterCells(set, reel + 1).Count >= 2)
                {
                    Anticipated = true;
                    OnAnticipationScatterBegin?.Invoke(new SlotScatterHitData { setName = set.name, reel = reel });
                }
            }
            return;
        }

        Spinning = false;
        for (int row = 0; row < Rows; row++)
        {
            Debug.Log(string.Join(" | ", Enumerable.Range(0, Strips.Length).Select(r => SymbolObjects[r, row].name)));
        }

        List<SlotWinData> wins = new List<SlotWinData>();
        for (int line = 0; line < Paylines.Length; line++)
        {
            char first = Symbol(0, Paylines[line][0]);
            int matches = 1;
            while (matches < Strips.Length && Symbol(matches, Paylines[line][matches]) == first)
            {
                matches++;
            }
            if (!SetOf(first).scatter && matches >= 3)
            {
                wins.Add(Win(SetOf(first), Enumerable.Range(0, matches).Select(r => SymbolObjects[r, Paylines[line][r]]).ToList(), line));
            }
        }
        foreach (SymbolSet set in Sets.Where(s => s.scatter))
        {
            List<GameObject> cells = ScatterCells(set, Strips.Length);
            if (cells.Count >= 3)
            {
                wins.Add(Win(set, cells, 0));
            }
        }

        wins.ForEach(w => OnLineWinComputed?.Invoke(w));
        int total = wins.Sum(w => w.paid);
        refs.credits.depositCredits(total);
        refs.credits.lastWin = total;
        Wins = wins;
        WinsShown = 0;
        OnSpinDone?.Invoke(total, wins.Count);
        if (wins.Count == 0)
        {
            OnSpinDoneNoWins?.Invoke();
        }
        else
        {
            ShowNextWin();
        }
    }

    /// <summary>The symbols of a scatter set anywhere on the first reels given.</summary>
    List<GameObject> ScatterCells(SymbolSet set, int reels)
    {
        return (from reel in Enumerable.Range(0, reels)
                from row in Enumerable.Range(0, Rows)
                where SetOf(Symbol(reel, row)) == set
                select SymbolObjects[reel, row]).ToList();
    }

    SlotWinData Win(SymbolSet set, List<GameObject> symbols, int line)
    {
        int paid = set.pays[Math.Min(symbols.Count - 3, set.pays.Length - 1)] * refs.credits.betPerLine;
        return new SlotWinData { setName = set.name, matches = symbols.Count, symbols = symbols, paid = paid, lineNumber = line };
    }

    /// <summary>Shows the wins in turn; a handler may start the next spin, which ends the display.</summary>
    void ShowNextWin()
    {
        SlotWinData win = Wins[WinsShown % Wins.Count];
        WinsShown++;
        OnLineWinDisplayed?.Invoke(win, WinsShown <= Wins.Count);
    }
}

public class SlotCredits : MonoBehaviour
{
    public int StartingCredits = 10000;
    public int MinBetPerLine = 1;
    public int MaxBetPerLine = 10;
    public int betPerLine = 1;
    public int lastWin;
    int Credits;

    void Awake()
    {
        Credits = PlayerPrefs.GetInt("Credits", StartingCredits);
    }

    public int totalBet()
    {
        return betPerLine * GetComponent<Slot>().Paylines.Length;
    }

    public int totalCreditsReadout()
    {
        return Credits;
    }

    /// <summary>Adds to the balance (a negative amount takes from it) and keeps it for a restart.</summary>
    public void depositCredits(int amount)
    {
        Credits += amount;
        PlayerPrefs.SetInt("Credits", Credits);
    }

    public void incBetPerLine()
    {
        betPerLine = Math.Min(betPerLine + 1, MaxBetPerLine);
        Slot.OnIncrementBetPerLine?.Invoke(betPerLine);
    }

    public void decBetPerLine()
    {
        betPerLine = Math.Max(betPerLine - 1, MinBetPerLine);
        Slot.OnDecrementBetPerLine?.Invoke(betPerLine);
    }
}
