/*
 * Singleton that controls when ads are shown through RiseSdk, runs the rewarded-revive flow, and
 * stores a remove-ads purchase in PlayerPrefs. StartGame resets the per-run state. Pause and
 * pass-level interstitials are skipped once the purchase exists; the pass-level ad is also
 * throttled by ShowADInterval. Both may then offer the purchase, at most once per local day. For a
 * revive, the reward-ad callback and a 5-second timeout race, and IsRevived lets only the first
 * call Revive. The reward and gift paths add coins or gems to GameProfile.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Collections.Generic;

namespace Assets.Scripts.LorleNex
{
    public class ADHelper : MonoBehaviour
    {
        /// <summary>
        /// Result codes read by OnPaymentResult; only PaymentSuccess leads to any action.
        /// </summary>
        private const int PaymentSuccess = 1;
        private const int PaymentFailed = 2;
        private const int PaymentCancel = 3;

        public static ADHelper Instance;

        public float ShowADInterval = 30;
        public int ShowReviveADTimes = 2;
        [Range(0, 1)] public float ShowReviveADRate = 0.5f;

        [HideInInspector] public bool IsBuyHideADBilling;
        [HideInInspector] public double LastShowHideADBillingDay;

        void Awake()
        {
            // The first instance claims Instance; a later one removes this component but leaves
            // its GameObject.
            if (Instance != null)
            {
                Destroy(this);
                return;
            }
            Instance = this;

            IsBuyHideADBilling = PlayerPrefs.GetInt("IsBuyHideADBilling", 0) == 1;
            // Stored as a string because PlayerPrefs has no double type. The default of 0 is lower
            // than any real day count, so the first check offers the purchase.
            LastShowHideADBillingDay = double.Parse(PlayerPrefs.GetString("LastShowHideADBillingDay", "0"));

            RiseSdk.Instance.UM_startLevel("Start");
        }

        [HideInInspector] public float LastShowADTime;
        [HideInInspector] public bool IsFreeRevive;
        private int HadBeenShowReviveADTimes;

        public void StartGame()
        {
            LastShowADTime = Time.timeSinceLevelLoad;
            HadBeenShowReviveADTimes = 0;
            IsFreeRevive = false;
        }

        public void ShowPauseAD()
        {
            if (IsBuyHideADBilling)
            {
                return;
            }
            RiseSdk.Instance.ShowAd("pause");
            ShowHideADBilling();
        }

        public void ShowPassLevelAD()
        {
            // With ShowADInterval 30, a call 20 s after the last ad or StartGame returns early; a
            // call at 45 s shows the ad and restarts the window.
            if (IsBuyHideADBilling || (Time.timeSinceLevelLoad - LastShowADTime) < ShowADInterval)
            {
                return;
            }

            LastShowADTime = Time.timeSinceLevelLoad;
            RiseSdk.Instance.ShowAd("passlevel");
            ShowHideADBilling();
        }

        [HideInInspector] public bool ReviveWithBilling;

        public bool CanShowReviveAD()
        {
            ReviveWithBilling = false;
            // With the defaults of 2 and 0.5, each of the first two offers passes half the time;
            // once two revives have happened this run, every later call returns false.
            IsFreeRevive = (HadBeenShowReviveADTimes < ShowReviveADTimes)
                && (Random.Range(0.0f, 1.0f) < ShowReviveADRate);
            return IsFreeRevive;
        }

        bool IsRevived;

        public void ShowReviveAD()
        {
            IsRevived = false;
            // Removing before adding keeps repeated calls from stacking handlers; GetFreeCoin also
            // unsubscribes itself.
            RiseSdkListener.OnRewardAdEvent -= GetFreeCoin;
            RiseSdkListener.OnRewardAdEvent += GetFreeCoin;
            ReviveWithBilling = true;
            RiseSdk.Instance.ShowRewardAd(1);
            // Fallback after 5 seconds. The coroutine is not stopped when the ad reports back, so
            // IsRevived is what prevents a second revive.
            StartCoroutine("CheckTimeOut");
        }

        void GetFreeCoin(bool success, int rewardId)
        {
            RiseSdkListener.OnRewardAdEvent -= GetFreeCoin;
            if (success)
            {
                if (!IsRevived)
                {
                    Revive(rewardId);
                }
            }
            else
            {
                Debug.LogError("fails: free coin: " + rewardId);
            }
        }

        IEnumerator CheckTimeOut()
        {
            yield return new WaitForSeconds(5f);
            if (!IsRevived)
            {
                Revive(0);
            }
        }

        /// <summary>
        /// Raises the count that CanShowReviveAD compares, resumes play through the resurrect menu,
        /// and clears both revive flags.
        /// </summary>
        void Revive(int coin)
        {
            IsRevived = true;
            HadBeenShowReviveADTimes++;
            UIManagerOz.SharedInstance.inGameVC.resurrectMenu2.OnResurrect();
            IsFreeRevive = false;
            ReviveWithBilling = false;
        }

        void ShowHideADBilling()
        {
            if (IsBuyHideADBilling)
            {
                return;
            }

            // Today's midnight ticks give a whole number of days since year 1, so the value rises
            // by exactly 1 each local day.
            var today = new TimeSpan(DateTime.Today.Ticks);
            if (LastShowHideADBillingDay < today.TotalDays)
            {
                // Saved before the dialog opens, so declining still uses up today's offer.
                LastShowHideADBillingDay = today.TotalDays;
                PlayerPrefs.SetString("LastShowHideADBillingDay", LastShowHideADBillingDay.ToString());
                PlayerPrefs.Save();
                // Handlers are detached before attaching so they are never doubled; either
                // response detaches both.
                UIConfirmDialogOz.onNegativeResponse -= CancelHideADBilling;
                UIConfirmDialogOz.onPositiveResponse -= DoHideADBilling;
                UIConfirmDialogOz.onNegativeResponse += CancelHideADBilling;
                UIConfirmDialogOz.onPositiveResponse += DoHideADBilling;
                UIManagerOz.SharedInstance.confirmDialog.ShowConfirmDialog("Lbl_RemoveAds", "Btn_No", "Btn_Yes");
            }
        }


        void DoHideADBilling()
        {
            UIConfirmDialogOz.onNegativeResponse -= CancelHideADBilling;
            UIConfirmDialogOz.onPositiveResponse -= DoHideADBilling;
            RiseSdkListener.OnPaymentEvent -= OnPaymentResult;
            RiseSdkListener.OnPaymentEvent += OnPaymentResult;
            RiseSdk.Instance.Pay(9);
        }

        void OnPaymentResult(int resultCode, int billId)
        {
            RiseSdkListener.OnPaymentEvent -= OnPaymentResult;
            // Only success is acted on. A failed or cancelled payment leaves ads on, and the offer
            // returns on a later day.
            switch (resultCode)
            {
                case PaymentSuccess:
                    OnPaymentSuccess(billId, resultCode.ToString());
                    break;
                case PaymentFailed:
                    break;
                case PaymentCancel:
                    break;
            }
        }

        void OnPaymentSuccess(int arg1, string arg2)
        {
            // Restored in Awake; once set, every ad-showing path returns before calling RiseSdk.
            IsBuyHideADBilling = true;
            PlayerPrefs.SetInt("IsBuyHideADBilling", 1);
            PlayerPrefs.Save();
        }

        void CancelHideADBilling()
        {
            UIConfirmDialogOz.onNegativeResponse -= CancelHideADBilling;
            UIConfirmDialogOz.onPositiveResponse -= DoHideADBilling;
        }

        public int defaultGems = 2;
        private int freeViewGems = 2;
        public int defaultCoins = 200;
        private int freeViewCoins = 200;

        /// <summary>
        /// Any negative amount, including the default -1, falls back to defaultCoins or
        /// defaultGems; 0 is kept. The stored amounts are credited only after the reward callback.
        /// </summary>
        public void FreeViewForCoinAndGems(int coins = -1, int gems = -1)
        {
            freeViewCoins = coins;
            freeViewGems = gems;
            if (freeViewGems < 0)
            {
                freeViewGems = defaultGems;
            }
            if (freeViewCoins < 0)
            {
                freeViewCoins = defaultCoins;
            }
            RiseSdkListener.OnRewardAdEvent -= GetFreeGemsOrCoins;
            RiseSdkListener.OnRewardAdEvent += GetFreeGemsOrCoins;
            RiseSdk.Instance.ShowRewardAd(1);
        }

        void GetFreeGemsOrCoins(bool success, int rewardId)
        {
            RiseSdkListener.OnRewardAdEvent -= GetFreeGemsOrCoins;
            if (success)
            {
                // Only reward id 1 credits, which matches the id requested in
                // FreeViewForCoinAndGems.
                switch (rewardId)
                {
                    case 1:
                        GetGemsOrCoin();
                        break;
                }
            }
        }

        void GetGemsOrCoin()
        {
            // Without a profile, nothing is credited and nothing is saved.
            if (GameProfile.SharedInstance != null)
            {
                GameProfile.SharedInstance.Player.specialCurrencyCount += freeViewGems;
                GameProfile.SharedInstance.Player.coinCount += freeViewCoins;
                GameProfile.SharedInstance.Serialize();
                UIManagerOz.SharedInstance.PaperVC.UpdateCurrency();
            }
        }

        public void ShowGift()
        {
            if (!IsBuyHideADBilling)
            {
                RiseSdk.Instance.ShowAd("custom");
            }
            // The gift is granted 2 seconds later whether or not an ad was shown.
            Invoke("GetOneOfGemsAndCoins", 2);
        }

        void GetOneOfGemsAndCoins()
        {
            freeViewCoins = 0;
            freeViewGems = 0;
            // Even chance of exactly one prize, either 200 coins or 1 gem. The fields are
            // overwritten first, so earlier reward amounts are lost.
            if (Random.value < .5f)
            {
                freeViewCoins = 200;
            }
            else
            {
                freeViewGems = 1;
            }
            GetGemsOrCoin();
            // One amount is always zero here, so exactly one matching dialog appears.
            if (freeViewCoins > 0 && freeViewGems == 0)
            {
                UIManagerOz.SharedInstance.okayDialog.ShowOkayDialog("Msg_GetCoin", "Btn_Ok");
            }
            else if (freeViewGems > 0 && freeViewCoins == 0)
            {
                UIManagerOz.SharedInstance.okayDialog.ShowOkayDialog("Msg_GetGem", "Btn_Ok");
            }
        }
    }
}
