using UnityEngine;
using TMPro;
using DigitalRuby.Tween;
using System;

/// <summary>
/// The bonus after a watched ad: draws an award from the table and shows it, then hides itself and
/// hands it back. An award of 0 stands for the bonus mini-game in place of credits.
/// </summary>
public class AdBonusGame : MonoBehaviour
{
    public int[] Awards = { 1000, 2500, 5000, 10000, 25000, 0 };
    public TMP_Text AwardText;
    public float ShowTime = 2.0f;

    public void Begin(Action<int> done)
    {
        gameObject.SetActive(true);
        int Award = Awards[UnityEngine.Random.Range(0, Awards.Length)];
        AwardText.text = Award > 0 ? string.Format("You Win {0:N0}!", Award) : "Bonus Mini-Game!";

        TweenFactory.Tween("AdBonusShow", 0.0f, 1.0f, ShowTime, TweenScaleFunctions.Linear, null, (t) => {
            gameObject.SetActive(false);
            done(Award);
        });
    }
}
