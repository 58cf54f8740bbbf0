// Stand-in for the ad service, found by the tag "Ads": an ad is always available, and watching it
// only logs a line and always completes.
using System;
using UnityEngine;

public class AdViewer : MonoBehaviour
{
    public bool GetAdAvailable()
    {
        return true;
    }

    public void ViewAd(Action<bool> done)
    {
        Debug.Log("(an ad plays)");
        done(true);
    }
}
