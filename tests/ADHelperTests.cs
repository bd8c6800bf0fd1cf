/*
 * Tests ADHelper's interstitial, revive, remove-ads and free-reward rules in a scene built like
 * the example's, moving time through SceneHost and reading results from RiseSdk.Instance, the UI
 * manager's views and PlayerPrefs. Every test starts from BuildAdScene, which resets the static
 * state that outlives a test: the helper singleton, the saved purchase, billing day and currency,
 * and the SDK's flags. ShownAd clears RiseSdk.Instance.LastAd around one call, so a null result
 * means that call showed no ad.
 */
using System;
using Assets.Scripts.LorleNex;
using UnityEngine;
using Xunit;

public class ADHelperTests
{
    /// <summary>
    /// DateTime.Today is midnight, so its ticks make a whole number of days since the start of year
    /// 1 and the string has no fraction; the billing test expects the helper to store this same
    /// string on the day it shows the offer.
    /// </summary>
    static readonly string Today = new TimeSpan(DateTime.Today.Ticks).TotalDays.ToString();

    // Builds the scene as the example does; the remove-ads offer was already shown today unless
    // lastBillingDay says otherwise.
    static ADHelper BuildAdScene(bool bought = false, string lastBillingDay = null)
    {
        // Clearing the singleton lets the helper added below become ADHelper.Instance instead of
        // being turned away as a second copy, which the first test shows happens to any later one.
        ADHelper.Instance = null;
        // Written before the scene loads because the components read them when they wake; coins
        // and gems start at 0 so the reward tests can count exact totals.
        PlayerPrefs.SetInt("IsBuyHideADBilling", bought ? 1 : 0);
        PlayerPrefs.SetString("LastShowHideADBillingDay", lastBillingDay ?? Today);
        PlayerPrefs.SetInt("coinCount", 0);
        PlayerPrefs.SetInt("specialCurrencyCount", 0);
        // RiseSdk.Instance is static and outlives each test, so its flags go back to not
        // initialised, no ad yet, reward ads answered as watched, and payment answer 2, which the
        // billing test shows buys nothing.
        RiseSdk.Instance.Initialized = false;
        RiseSdk.Instance.LastAd = null;
        RiseSdk.Instance.RewardAdWatched = true;
        RiseSdk.Instance.PaymentResult = 2;
        GameObject scene = new GameObject();
        scene.AddComponent<GameProfile>();
        scene.AddComponent<UIManagerOz>();
        scene.AddComponent<InitSDK>();
        ADHelper helper = scene.AddComponent<ADHelper>();
        // Load wakes the four components in the order added and Step(0) runs their Start without
        // moving time, so time since load is still 0 when StartGame is called.
        SceneHost.Load();
        SceneHost.Step(0);
        helper.StartGame();
        return helper;
    }

    static string ShownAd(Action show)
    {
        RiseSdk.Instance.LastAd = null;
        show();
        return RiseSdk.Instance.LastAd;
    }

    [Fact]
    public void AdsStartOnceAndInterstitialsKeepTheirInterval()
    {
        ADHelper helper = BuildAdScene();
        Assert.True(RiseSdk.Instance.Initialized);
        // A second helper is destroyed once it wakes, so it tests false and the first stays the
        // instance.
        ADHelper second = new GameObject().AddComponent<ADHelper>();
        SceneHost.Step(0);
        Assert.False(second);
        Assert.Same(helper, ADHelper.Instance);

        // The pause ad goes out at once but a pass-level ad straight after is held back; once
        // ShowADInterval seconds pass one is shown, and a call right after that is held back
        // again.
        Assert.Equal("pause", ShownAd(helper.ShowPauseAD));
        Assert.Null(ShownAd(helper.ShowPassLevelAD));
        SceneHost.Step(helper.ShowADInterval);
        Assert.Equal("passlevel", ShownAd(helper.ShowPassLevelAD));
        Assert.Null(ShownAd(helper.ShowPassLevelAD));
    }

    [Fact]
    public void BoughtRemoveAdsShowsNoAds()
    {
        // With the purchase saved, no pause, pass-level or gift ad is shown, even after a full
        // interval.
        ADHelper helper = BuildAdScene(bought: true);
        SceneHost.Step(helper.ShowADInterval);
        Assert.Null(ShownAd(helper.ShowPauseAD));
        Assert.Null(ShownAd(helper.ShowPassLevelAD));
        Assert.Null(ShownAd(helper.ShowGift));
    }

    [Fact]
    public void ReviveAdRevivesAtMostTheSetTimes()
    {
        ADHelper helper = BuildAdScene();
        // With rate 1 and two revives allowed, RiseSdk answers each reward ad at once as watched,
        // which closes the resurrect menu; after the second revive CanShowReviveAD says no.
        helper.ShowReviveADRate = 1;
        helper.ShowReviveADTimes = 2;
        UIResurrectMenuOz menu = UIManagerOz.SharedInstance.inGameVC.resurrectMenu2;
        for (int i = 0; i < 2; i++)
        {
            Assert.True(helper.CanShowReviveAD());
            menu.isShown = true;
            helper.ShowReviveAD();
            Assert.False(menu.isShown);
        }
        Assert.False(helper.CanShowReviveAD());
    }

    [Fact]
    public void ReviveComesAfterTheTimeOutWhenTheAdIsNotWatched()
    {
        ADHelper helper = BuildAdScene();
        helper.ShowReviveADRate = 1;
        // An unwatched answer does not revive at once: the menu is still up after 4 seconds and
        // closed after 5, so the time-out falls between those marks.
        RiseSdk.Instance.RewardAdWatched = false;
        UIResurrectMenuOz menu = UIManagerOz.SharedInstance.inGameVC.resurrectMenu2;
        Assert.True(helper.CanShowReviveAD());
        menu.isShown = true;
        helper.ShowReviveAD();
        SceneHost.Step(4);
        Assert.True(menu.isShown);
        SceneHost.Step(1);
        Assert.False(menu.isShown);
    }

    [Fact]
    public void AnAdWatchedAfterTheTimeOutDoesNotReviveAgain()
    {
        ADHelper helper = BuildAdScene();
        helper.ShowReviveADRate = 1;
        helper.ShowReviveADTimes = 2;
        // With RewardAdWatched null the ad gets no answer and the time-out revives by 5 seconds;
        // the menu is then raised by hand, and a late watched answer for reward 1 leaves it up,
        // while a second revive can still be offered.
        RiseSdk.Instance.RewardAdWatched = null;
        UIResurrectMenuOz menu = UIManagerOz.SharedInstance.inGameVC.resurrectMenu2;
        Assert.True(helper.CanShowReviveAD());
        helper.ShowReviveAD();
        SceneHost.Step(5);
        menu.isShown = true;
        RiseSdkListener.OnRewardAdEvent(true, 1);
        Assert.True(menu.isShown);
        Assert.True(helper.CanShowReviveAD());
    }

    [Fact]
    public void RemoveAdsOfferIsShownOnceADayAndOnlyAPaymentBuysIt()
    {
        // Day 0 is long before Today, so the first pause ad opens the remove-ads offer with these
        // text keys and records today as the day shown.
        ADHelper helper = BuildAdScene(lastBillingDay: "0");
        UIConfirmDialogOz dialog = UIManagerOz.SharedInstance.confirmDialog;
        helper.ShowPauseAD();
        Assert.True(dialog.isShown);
        Assert.Equal(new[] { "Lbl_RemoveAds", "Btn_No", "Btn_Yes" }, new[] { dialog.text, dialog.negativeButtonText, dialog.positiveButtonText });
        Assert.Equal(Today, PlayerPrefs.GetString("LastShowHideADBillingDay", "0"));

        // No: nothing is paid, even where a payment would go through.
        RiseSdk.Instance.PaymentResult = 1;
        // Declining buys nothing even with payment answer 1, and the offer is not repeated the
        // same day.
        dialog.OnNegativeButtonClick();
        Assert.False(dialog.isShown);
        Assert.False(helper.IsBuyHideADBilling);
        helper.ShowPauseAD();
        Assert.False(dialog.isShown);

        // Yes, on a later day: the stand-in answers unpaid, and ads go on.
        RiseSdk.Instance.PaymentResult = 2;
        helper.LastShowHideADBillingDay = 0;
        helper.ShowPauseAD();
        dialog.OnPositiveButtonClick();
        Assert.False(helper.IsBuyHideADBilling);
        Assert.Equal("pause", ShownAd(helper.ShowPauseAD));

        // With payment answer 1 the purchase is recorded on the helper and saved as 1 in
        // PlayerPrefs, and the pause ad is no longer shown.
        RiseSdk.Instance.PaymentResult = 1;
        helper.LastShowHideADBillingDay = 0;
        helper.ShowPauseAD();
        dialog.OnPositiveButtonClick();
        Assert.True(helper.IsBuyHideADBilling);
        Assert.Equal(1, PlayerPrefs.GetInt("IsBuyHideADBilling", 0));
        Assert.Null(ShownAd(helper.ShowPauseAD));
    }

    [Fact]
    public void FreeViewAddsCoinsAndGemsAndSavesThem()
    {
        ADHelper helper = BuildAdScene();
        // Starting from 0, the default call plus a call for 50 coins and 1 gem leave 250 and 3, so
        // the defaults give 200 coins and 2 gems.
        helper.FreeViewForCoinAndGems();
        helper.FreeViewForCoinAndGems(50, 1);
        UIPaperViewControllerOz paper = UIManagerOz.SharedInstance.PaperVC;
        Assert.Equal((250, 3), (paper.coinCount, paper.gemCount));

        // A fresh GameProfile woken by Load reads the same totals from PlayerPrefs, so the rewards
        // were saved and not only shown.
        new GameObject().AddComponent<GameProfile>();
        SceneHost.Load();
        Assert.Equal((250, 3), (GameProfile.SharedInstance.Player.coinCount, GameProfile.SharedInstance.Player.specialCurrencyCount));
    }

    [Fact]
    public void GiftGivesCoinsOrAGemAfterTwoSeconds()
    {
        ADHelper helper = BuildAdScene();
        // The gift shows the custom ad and nothing is paid after 1 second; by 2 seconds either 200
        // coins with Msg_GetCoin or 1 gem with Msg_GetGem has arrived, so the test accepts either
        // and checks that the okay dialog is up.
        Assert.Equal("custom", ShownAd(helper.ShowGift));
        SceneHost.Step(1);
        Assert.Equal(0, PlayerPrefs.GetInt("coinCount", 0) + PlayerPrefs.GetInt("specialCurrencyCount", 0));
        SceneHost.Step(1);
        UIOkayDialogOz okay = UIManagerOz.SharedInstance.okayDialog;
        if (PlayerPrefs.GetInt("coinCount", 0) == 200)
            Assert.Equal((0, "Msg_GetCoin"), (PlayerPrefs.GetInt("specialCurrencyCount", 0), okay.text));
        else
            Assert.Equal((1, "Msg_GetGem"), (PlayerPrefs.GetInt("specialCurrencyCount", 0), okay.text));
        Assert.True(okay.isShown);
    }
}
