// Stand-in for the RiseSdk ad and billing service, which is not rebuilt here. Ads are only logged,
// a reward ad answers at once (or not until a test calls the listener, where RewardAdWatched is
// null), and a payment always answers unpaid unless a test's own call sets
// PaymentResult.
using System;
using UnityEngine;

public class RiseSdk
{
    public static readonly RiseSdk Instance = new RiseSdk();

    public bool Initialized;
    public string LastAd;
    public bool? RewardAdWatched = true;
    public int PaymentResult = 2;

    public void Init()
    {
        Initialized = true;
    }

    public void UM_startLevel(string level)
    {
        Debug.Log("RiseSdk: start level " + level);
    }

    public void ShowAd(string place)
    {
        LastAd = place;
        Debug.Log("RiseSdk: ad " + place);
    }

    public void ShowRewardAd(int rewardId)
    {
        if (RewardAdWatched.HasValue)
            RiseSdkListener.OnRewardAdEvent?.Invoke(RewardAdWatched.Value, rewardId);
    }

    public void Pay(int billId)
    {
        RiseSdkListener.OnPaymentEvent?.Invoke(PaymentResult, billId);
    }
}

public static class RiseSdkListener
{
    public static Action<bool, int> OnRewardAdEvent;
    public static Action<int, int> OnPaymentEvent;
}
