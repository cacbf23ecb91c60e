using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace selnero.sdk
{
    /// <summary>
    /// The game's single entry point for ads. The ad networks are AdsBase adapters added as
    /// components to this helper's GameObject; they are asked in the order they were added.
    /// Before this helper's Awake runs, Instance falls back to a scene search.
    /// </summary>
    public class AdsHelper : MonoBehaviour
    {
        private const string KEY_REMOVE_ADS = "is_remove_ads";

        private static AdsHelper _instance;
        public static AdsHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<AdsHelper>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 1 once the player bought the removal of ads, else 0. Kept in PlayerPrefs, so it outlasts
        /// a restart. While it is 1 no banner and no full-screen ad is shown; rewarded ads stay,
        /// since the player asks for them.
        /// </summary>
        public static int isRemoveAds
        {
            get
            {
                return PlayerPrefs.GetInt(KEY_REMOVE_ADS, 0);
            }
            set
            {
                PlayerPrefs.SetInt(KEY_REMOVE_ADS, value);
            }
        }

        /// <summary>
        /// State of the game's own banner (a promotion of the maker's other games). -1: none is
        /// configured, so callers keep its button hidden.
        /// </summary>
        public int stateMybanner = -1;

        /// <summary>
        /// Least number of seconds of game time between two full-screen ads, counted from the last
        /// full-screen or rewarded ad (setTimeShowFull) or from a purchase (setStartTimeNoAds).
        /// </summary>
        public float fullInterval = 30;

        /// <summary>
        /// Least number of seconds between two loads started by isGift4Show(true).
        /// </summary>
        public float giftReloadInterval = 1;

        private List<AdsBase> listAds = new List<AdsBase>();
        private float tLastFull = -1;
        private float tLastGiftReload = -1;

        void Awake()
        {
            _instance = this;
            getAds();
        }

        /// <summary>
        /// The adapters on this GameObject in the order they were added. An adapter is initialized
        /// the first time it is seen, so one added after Awake joins in turn.
        /// </summary>
        private List<AdsBase> getAds()
        {
            AdsBase[] onObject = GetComponents<AdsBase>();
            List<AdsBase> newAds = new List<AdsBase>();
            foreach (AdsBase ad in onObject)
            {
                if (!listAds.Contains(ad))
                {
                    newAds.Add(ad);
                }
            }
            listAds = new List<AdsBase>(onObject);
            foreach (AdsBase ad in newAds)
            {
                Debug.Log("mysdk: AdsHelper init " + ad.getname());
                ad.InitAds();
            }
            return listAds;
        }

        /// <summary>
        /// Shows banner slot type at pos through the first adapter that can show it. Does nothing
        /// but hide the banners once ads are removed. cb, if any, learns AD_LOAD_FAIL when no
        /// adapter could show the banner, else what that adapter reports.
        /// </summary>
        public void showBanner(int type, int pos, AdCallBack cb = null)
        {
            if (isRemoveAds == 1)
            {
                Debug.Log("mysdk: AdsHelper showBanner ads removed");
                hideAllBanners();
                answer(cb, AD_State.AD_LOAD_FAIL);
                return;
            }
            List<AdsBase> ads = getAds();
            for (int i = 0; i < ads.Count; i++)
            {
                AdRelay relay = new AdRelay(cb);
                if (ads[i].showBanner(type, pos, relay.onState))
                {
                    Debug.Log("mysdk: AdsHelper showBanner " + type + " by " + ads[i].getname());
                    relay.accept();
                    // Only one network shows a slot at a time.
                    for (int j = 0; j < ads.Count; j++)
                    {
                        if (j != i)
                        {
                            ads[j].hideBanner(type);
                        }
                    }
                    return;
                }
                relay.drop();
            }
            Debug.Log("mysdk: AdsHelper showBanner " + type + " no adapter could show");
            answer(cb, AD_State.AD_LOAD_FAIL);
        }

        public void hideBanner(int type)
        {
            foreach (AdsBase ad in getAds())
            {
                ad.hideBanner(type);
            }
        }

        private void hideAllBanners()
        {
            foreach (AdsBase ad in getAds())
            {
                foreach (int type in new List<int>(ad.dicBanner.Keys))
                {
                    ad.hideBanner(type);
                }
            }
        }

        /// <summary>
        /// Shows the game's own banner on bt. None is configured (stateMybanner is -1), so the
        /// button is hidden.
        /// </summary>
        public void showMyBanner(Button bt)
        {
            Debug.Log("mysdk: AdsHelper showMyBanner none configured");
            if (bt != null)
            {
                bt.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Loads a full-screen ad for the coming show, asking the adapters in turn until one
        /// loads. level and isCheckTime are those the show will be made with; loading does not
        /// depend on them. cb, if any, learns AD_LOAD_OK when an ad is ready (at once if one
        /// already is), or AD_LOAD_FAIL when every adapter failed or ads are removed.
        /// </summary>
        public void loadFull4ThisTurn(bool isSplash, int level, bool isCheckTime, AdCallBack cb = null)
        {
            if (isRemoveAds == 1)
            {
                answer(cb, AD_State.AD_LOAD_FAIL);
                return;
            }
            List<AdsBase> ads = getAds();
            if (ads.Exists(ad => ad.getFullLoaded()))
            {
                answer(cb, AD_State.AD_LOAD_OK);
                return;
            }
            loadAt(ads, 0, "loadFull", (ad, relay) => ad.loadFull(isSplash, relay), cb);
        }

        /// <summary>
        /// Asks ads[idx] to load, and on its failure the next adapter, until one loads; what names
        /// the load in the log.
        /// </summary>
        private void loadAt(List<AdsBase> ads, int idx, string what, Action<AdsBase, AdCallBack> load, AdCallBack cb)
        {
            if (idx >= ads.Count)
            {
                Debug.Log("mysdk: AdsHelper " + what + " all adapters failed");
                answer(cb, AD_State.AD_LOAD_FAIL);
                return;
            }
            bool isAnswered = false;
            load(ads[idx], delegate (AD_State state)
            {
                // An adapter answers each load once; a second answer is ignored.
                if (isAnswered)
                {
                    return;
                }
                isAnswered = true;
                if (state == AD_State.AD_LOAD_FAIL)
                {
                    loadAt(ads, idx + 1, what, load, cb);
                }
                else
                {
                    answer(cb, state);
                }
            });
        }

        /// <summary>
        /// Shows a full-screen ad through the first adapter that has one loaded. Returns false, and
        /// cb (if any) learns AD_LOAD_FAIL, when ads are removed, when isCheckTime is set and
        /// fewer than fullInterval seconds passed since the last ad, when no adapter has an ad
        /// loaded, or when that adapter could not show it. Otherwise cb learns what the adapter
        /// reports, AD_CLOSE when the ad is closed.
        /// </summary>
        public bool showFull(bool isSplash, int level, bool isCheckTime, AdCallBack cb = null)
        {
            if (isRemoveAds == 1)
            {
                Debug.Log("mysdk: AdsHelper showFull ads removed");
                hideAllBanners();
                answer(cb, AD_State.AD_LOAD_FAIL);
                return false;
            }
            if (isCheckTime && isInQuietTime())
            {
                Debug.Log("mysdk: AdsHelper showFull too soon after the last ad");
                answer(cb, AD_State.AD_LOAD_FAIL);
                return false;
            }
            return showBy("showFull level=" + level, ad => ad.getFullLoaded(), (ad, relay) => ad.showFull(relay), cb);
        }

        /// <summary>
        /// Loads a rewarded ad, asking the adapters in turn until one loads. cb, if any, learns
        /// AD_LOAD_OK when an ad is ready (at once if one already is), or AD_LOAD_FAIL when every
        /// adapter failed. Not affected by isRemoveAds.
        /// </summary>
        public void loadGift4ThisTurn(AdCallBack cb = null)
        {
            List<AdsBase> ads = getAds();
            if (ads.Exists(ad => ad.getGiftLoaded()))
            {
                answer(cb, AD_State.AD_LOAD_OK);
                return;
            }
            loadAt(ads, 0, "loadGift", (ad, relay) => ad.loadGift(relay), cb);
        }

        /// <summary>
        /// True when some adapter has a rewarded ad loaded. With isLoadIfNot, callers that poll
        /// while waiting for an ad also start a load when none is ready, at most once every
        /// giftReloadInterval seconds.
        /// </summary>
        public bool isGift4Show(bool isLoadIfNot = false)
        {
            List<AdsBase> ads = getAds();
            if (ads.Exists(ad => ad.getGiftLoaded()))
            {
                return true;
            }
            if (isLoadIfNot)
            {
                bool isLoading = ads.Exists(ad => ad.isGiftLoading);
                bool isDue = tLastGiftReload < 0 || Time.time < tLastGiftReload
                    || Time.time - tLastGiftReload >= giftReloadInterval;
                if (!isLoading && isDue)
                {
                    tLastGiftReload = Time.time;
                    loadGift4ThisTurn(null);
                }
            }
            return false;
        }

        /// <summary>
        /// Shows a rewarded ad through the first adapter that has one loaded. cb always learns the
        /// outcome: AD_LOAD_FAIL when no adapter has an ad loaded or that adapter could not show
        /// it, otherwise what the adapter reports (AD_REWARD_OK once the reward is earned).
        /// </summary>
        public void showGift(AdCallBack cb)
        {
            showBy("showGift", ad => ad.getGiftLoaded(), (ad, relay) => ad.showGift(relay), cb);
        }

        /// <summary>
        /// Shows through the first adapter whose ad isLoaded; what names the show in the log. An ad
        /// put on screen, full-screen or rewarded, starts the full-screen quiet time. Returns false,
        /// and cb learns AD_LOAD_FAIL, when no adapter has an ad loaded or that one could not show it.
        /// </summary>
        private bool showBy(string what, Func<AdsBase, bool> isLoaded, Func<AdsBase, AdCallBack, bool> show, AdCallBack cb)
        {
            AdsBase ad = getAds().Find(a => isLoaded(a));
            if (ad == null)
            {
                Debug.Log("mysdk: AdsHelper " + what + " no ad loaded");
                answer(cb, AD_State.AD_LOAD_FAIL);
                return false;
            }
            AdRelay relay = new AdRelay(cb);
            if (!show(ad, relay.onState))
            {
                relay.drop();
                Debug.Log("mysdk: AdsHelper " + what + " " + ad.getname() + " could not show");
                answer(cb, AD_State.AD_LOAD_FAIL);
                return false;
            }
            Debug.Log("mysdk: AdsHelper " + what + " by " + ad.getname());
            setTimeShowFull();
            relay.accept();
            return true;
        }

        /// <summary>
        /// Fewer than fullInterval seconds of game time since the last ad or purchase. A clock
        /// that went back (a new game time) ends the quiet time.
        /// </summary>
        private bool isInQuietTime()
        {
            return tLastFull >= 0 && Time.time >= tLastFull && Time.time - tLastFull < fullInterval;
        }

        /// <summary>
        /// Starts a quiet time now: no full-screen ad for fullInterval seconds (used after a
        /// purchase).
        /// </summary>
        public void setStartTimeNoAds()
        {
            tLastFull = Time.time;
        }

        /// <summary>
        /// Marks that an ad was just shown, so the next full-screen ad waits fullInterval seconds.
        /// </summary>
        public void setTimeShowFull()
        {
            tLastFull = Time.time;
        }

        private static void answer(AdCallBack cb, AD_State state)
        {
            if (cb != null)
            {
                cb(state);
            }
        }

        /// <summary>
        /// Stands between an adapter and the caller's callback during one show. What the adapter
        /// reports before its show returns is held back: handed on if the show returned true,
        /// dropped if it returned false (the helper then answers the failure once itself).
        /// </summary>
        private class AdRelay
        {
            private readonly AdCallBack target;
            private readonly List<AD_State> early = new List<AD_State>();
            private bool isAccepted;
            private bool isDropped;

            public AdRelay(AdCallBack cb)
            {
                target = cb;
            }

            public void onState(AD_State state)
            {
                if (isDropped)
                {
                    return;
                }
                if (isAccepted)
                {
                    answer(target, state);
                }
                else
                {
                    early.Add(state);
                }
            }

            public void accept()
            {
                isAccepted = true;
                foreach (AD_State state in early)
                {
                    answer(target, state);
                }
                early.Clear();
            }

            public void drop()
            {
                isDropped = true;
                early.Clear();
            }
        }
    }
}
