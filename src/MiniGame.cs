using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DigitalRuby.Tween;
using System;

/// <summary>
/// Bonus pick game: the player picks once and wins the stake times a multiplier drawn from the
/// table. The prize is shown for a moment, then handed back; the caller hides the game.
/// </summary>
public class MiniGame : MonoBehaviour
{
    public int[] Multipliers = { 2, 3, 5, 10, 20 };
    public TMP_Text PrizeText;
    public Button ButtonPick;
    public float ShowTime = 2.0f;

    Action<int> Done;
    int Stake;

    public void Begin(Action<int> done, int stake)
    {
        gameObject.SetActive(true);
        Done = done;
        Stake = stake;
        PrizeText.text = "Pick a ball for your prize!";
        ButtonPick.interactable = true;
    }

    public void CLICK_Pick()
    {
        ButtonPick.interactable = false;
        int Prize = Stake * Multipliers[UnityEngine.Random.Range(0, Multipliers.Length)];
        PrizeText.text = string.Format("You Win {0:N0}!", Prize);

        TweenFactory.Tween("MiniGameShow", 0.0f, 1.0f, ShowTime, TweenScaleFunctions.Linear, null, (t) => {
            Done(Prize);
        });
    }
}
