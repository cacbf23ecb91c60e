/*
 * Ad network adapter in which every format fails. Banner, interstitial and rewarded loads end by
 * invoking the caller's callback with AD_LOAD_FAIL when no load is already under way, and every
 * show method returns false. Each load method stores its callback in a shared AdsBase field,
 * resets the retry counter and calls the matching try method. That try method takes the callback
 * out of the field and fires it. Banner show and hide still update the per-type show flag in
 * dicBanner.
 */
using UnityEngine;
namespace selnero.sdk
{
    public class AdsStart : AdsBase
    {
#pragma warning disable 0114
        public override void InitAds()
        {
        }

        /// <summary>
        /// Short key this adapter reports as its name.
        /// </summary>
        public override string getname()
        {
            return "start";
        }
#pragma warning restore 0114
        void Start()
        {
          
        }
#pragma warning disable 0114
        /// <summary>
        /// Copies the pending callback to a local and clears the field before invoking it. A
        /// callback that starts another load can then store its own callback without it being wiped
        /// afterwards. Nothing happens when no callback is pending.
        /// </summary>
        protected override void tryLoadBanner(int type)
        {
            if (cbBanner != null)
            {
                Debug.Log("mysdk: start RequestBanner not enable");
                AdCallBack cb = cbBanner;
                cbBanner = null;
                cb(AD_State.AD_LOAD_FAIL);
            }
        }
        public override void loadBanner(int type, AdCallBack cb)
        {
            Debug.Log("mysdk: start loadBanner");
            // The callback is stored even when the branch below is skipped. It then waits in
            // cbBanner until a later tryLoadBanner runs.
            cbBanner = cb;
            if (!dicBanner[type].isBNLoading)
            {
                // Resets the banner retry count for this fresh request before the single failing
                // attempt.
                BNTryLoad = 0;
                tryLoadBanner(type);
            }
            else
            {
                Debug.Log("mysdk: start loadBanner isloading");
            }
        }
        public override bool showBanner(int type, int pos, AdCallBack cb)
        {
            Debug.Log("mysdk: start showBanner");
            // The flag is set to true even though the call then fails and returns false;
            // hideBanner sets it back.
            dicBanner[type].isBNShow = true;
            if (cb != null)
            {
                Debug.Log("mysdk: start tryLoadBanner not enable");
                cb(AD_State.AD_LOAD_FAIL);
            }
            return false;
        }
        /// <summary>
        /// Custom-rectangle overload: the same immediate failure, but it leaves the per-type show
        /// flag untouched.
        /// </summary>
        public override bool showBanner(int type, Rect poscustom, AdCallBack cb)
        {
            if (cb != null)
            {
                Debug.Log("mysdk: start tryLoadBanner not enable");
                cb(AD_State.AD_LOAD_FAIL);
            }
            return false;
        }
        public override void hideBanner(int type)
        {
            Debug.Log("mysdk: start hideBanner");
           dicBanner[type].isBNShow = false;
        }
        public override void destroyBanner(int type)
        {

        }
        protected override void tryLoadNative()
        {
        }
        /// <summary>
        /// Fails synchronously without touching any stored callback; a null cb makes this a no-op.
        /// </summary>
        public override void loadNative(AdCallBack cb)
        {
            if (cb != null)
            {
                cb(AD_State.AD_LOAD_FAIL);
            }
        }
        public override bool showNative(Rect pos, AdCallBack cb)
        {

            if (cb != null)
            {
                Debug.Log("mysdk: start tryLoadBanner not enable");
                cb(AD_State.AD_LOAD_FAIL);
            }

            return false;
        }
        public override void hideNative()
        {

        }
        public override bool getFullLoaded()
        {
            return false;
        }
        /// <summary>
        /// Same take-clear-fire order as tryLoadBanner, so a re-entrant loadFull from inside the
        /// callback keeps its own callback.
        /// </summary>
        protected override void tryLoadFull(bool isSplash)
        {
            if (cbFullLoad != null)
            {
                Debug.Log("mysdk: start tryLoadFull not enable");
                AdCallBack cb = cbFullLoad;
                cbFullLoad = null;
                cb(AD_State.AD_LOAD_FAIL);
            }
        }
        public override void loadFull(bool isSplash, AdCallBack cb)
        {
            Debug.Log("mysdk: start loadFull");
            cbFullLoad = cb;
            // Only a request with neither a load in progress nor a loaded ad reaches tryLoadFull.
            // Otherwise the callback stays in cbFullLoad and is not fired here.
            if (!isFullLoading && !isFullLoaded)
            {
                FullTryLoad = 0;
                tryLoadFull(isSplash);
            }
            else
            {
                Debug.Log("mysdk: start loadFull isloading or isloaded");
            }
        }
        /// <summary>
        /// Drops any stored show callback and returns false without invoking cb. getFullLoaded
        /// returns false, so the counter reset below is not entered.
        /// </summary>
        public override bool showFull(AdCallBack cb)
        {
            Debug.Log("mysdk: start showFull");
            cbFullShow = null;

            if (getFullLoaded())
            {
                FullTryLoad = 0;
            }
            return false;
        }
        public override bool getGiftLoaded()
        {
            return false;
        }
        protected override void tryloadGift()
        {
            if (cbGiftLoad != null)
            {
                Debug.Log("mysdk: start tryloadGift not enbale");
                AdCallBack cb = cbGiftLoad;
                cbGiftLoad = null;
                cb(AD_State.AD_LOAD_FAIL);
            }
        }
        public override void loadGift(AdCallBack cb)
        {
            Debug.Log("mysdk: start loadGift");
            cbGiftLoad = cb;
            // Same gate as loadFull: while a gift is loading or loaded, cb only waits in
            // cbGiftLoad.
            if (!isGiftLoading && !isGiftLoaded)
            {
                GiftTryLoad = 0;
                tryloadGift();

            }
            else
            {
                Debug.Log("mysdk: start loadGift isloading or isloaded");
            }
        }
        /// <summary>
        /// Returns false without invoking cb, after dropping any stored show callback.
        /// </summary>
        public override bool showGift(AdCallBack cb)
        {
            Debug.Log("mysdk: start showGift");
            cbGiftShow = null;
            return false;
        }
    }
}
