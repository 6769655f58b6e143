// Stand-in for the outside ad and payment SDK that the game's UIData bridges to, and for the payment
// step of the app stores: ads and videos print a line, a video is reported watched, and every payment
// answers unpaid.
using System;
using UnityEngine;

public class AdPaySdk
{
    public static void ShowAd(string type) { Debug.Log("Ad shown: " + type); }
    public static void HideBanner() { Debug.Log("Banner hidden"); }

    public static void PlayRewardedVideo(Action watched)
    {
        Debug.Log("Rewarded video played");
        watched();
    }

    public static void Pay(string productId, Action paid)
    {
        if (Payment.service.Charge(productId)) paid();
    }
}

public class Payment
{
    public static Payment service = new Payment();

    public virtual bool Charge(string productId)
    {
        Debug.Log("Payment for " + productId + ": unpaid");
        return false;
    }
}
