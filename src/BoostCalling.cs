using UnityEngine;
using ChartboostSDK;

public class BoostCalling : MonoBehaviour
{

    public bool adBool = true;

    // Use this for initialization
    void Start()
    {
        // Overrides any Inspector value, so each scene load shows one ad.
        adBool = true;
        Chartboost.cacheInterstitial(CBLocation.Default);
    }

    // Update is called once per frame
    void Update()
    {
        if (adBool)
        {
            Chartboost.showInterstitial(CBLocation.Default);
            // Later frames skip the call.
            adBool = false;
        }

    }
}
