// Stand-in for the ad service: showing an interstitial only logs it and counts it.
using UnityEngine;

public class MIBEVO_Show
{
    public static readonly MIBEVO_Show Instance = new MIBEVO_Show();

    public int ShownCount { get; private set; }

    public void ShowNow()
    {
        ShownCount++;
        Debug.Log("Ad: interstitial shown (" + ShownCount + ")");
    }
}
