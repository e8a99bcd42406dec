// Stand-in for the AMoAd ad connector (AmoAdConnector). No ad is drawn: it logs what it shows.
using UnityEngine;

public static class AmoAdConnector
{
    static int _interstitials;

    public static void ShowInterstitial()
    {
        _interstitials++;
        Debug.Log("AMoAd: interstitial ad shown (#" + _interstitials + ")");
    }
}
