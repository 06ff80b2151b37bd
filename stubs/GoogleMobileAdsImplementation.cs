// Stand-in for the ad plug-in: there is no ad service here, so it logs the request and shows no ad.
using UnityEngine;

public class GoogleMobileAdsImplementation : MonoBehaviour
{
    void show_admob_interstitial() => Debug.Log("ad: interstitial requested (stand-in, no ad shown)");
}
