/*
 * Placeholder adapter with the same failing contract: banner, interstitial and rewarded loads fire
 * the caller's callback with AD_LOAD_FAIL, and every show method returns false. Each load method
 * stores the callback in an AdsBase field. Only when the base loading and loaded flags allow a
 * fresh request does it reset the retry counter and call the try method. The try method clears the
 * field before firing the callback. Native loading is silent: loadNative never calls back, while
 * showNative fails at once.
 */
using UnityEngine;
namespace selnero.sdk
{
    public class AdsVungle : AdsBase
    {
        public int typeBanner;
        bool isBNHide;
        bool isBannerHasLoaded;
#pragma warning disable 0114
        public override void InitAds()
        {
        }
        public override string getname()
        {
            return "vung";
        }
#pragma warning restore 0114
        /// <summary>
        /// Takes the pending callback, clears the field, then fires it, so a load started from
        /// inside the callback is not overwritten. Nothing happens with no pending callback.
        /// </summary>
        protected override void tryLoadBanner(int type)
        {
            if (cbBanner != null)
            {
                Debug.Log("mysdk: vungle tryLoadBanner not enable");
                AdCallBack cb = cbBanner;
                cbBanner = null;
                cb(AD_State.AD_LOAD_FAIL);
            }
        }
        public override void loadBanner(int type, AdCallBack cb)
        {
            Debug.Log("mysdk: vungle loadBanner");
            cbBanner = cb;
            // When a banner of this type is already loading, cb replaces any earlier pending
            // callback in cbBanner and is not fired now.
            if (!dicBanner[type].isBNLoading)
            {
                BNTryLoad = 0;
                tryLoadBanner(type);
            }
            else
            {
                Debug.Log("mysdk: vungle loadBanner isloading");
            }
        }
        public override bool showBanner(int type, int pos, AdCallBack cb)
        {
            Debug.Log("mysdk: vungle showBanner");
            // Marks the type as shown before failing; hideBanner is the only method here that
            // clears it.
            dicBanner[type].isBNShow = true;
            if (cb != null)
            {
                Debug.Log("mysdk: iron tryLoadBanner not enable");
                cb(AD_State.AD_LOAD_FAIL);
            }
            return false;
        }
        /// <summary>
        /// Rectangle overload fails the same way but does not touch the per-type show flag.
        /// </summary>
        public override bool showBanner(int type, Rect poscustom, AdCallBack cb)
        {
            if (cb != null)
            {
                Debug.Log("mysdk: iron tryLoadBanner not enable");
                cb(AD_State.AD_LOAD_FAIL);
            }
            return false;
        }
        public override void hideBanner(int type)
        {
            Debug.Log("mysdk: vungle hideBanner");
            dicBanner[type].isBNShow = false;
        }
        public override void destroyBanner(int type)
        {

        }
        protected override void tryLoadNative()
        {


        }
        /// <summary>
        /// Unlike showNative, this ignores cb entirely, so a caller waiting on it receives no
        /// callback.
        /// </summary>
        public override void loadNative(AdCallBack cb)
        {

        }
        public override bool showNative(Rect pos, AdCallBack cb)
        {
            if (cb != null)
            {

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
        /// Same take-clear-fire order for the interstitial callback.
        /// </summary>
        protected override void tryLoadFull(bool isSplash)
        {
            if (cbFullLoad != null)
            {
                Debug.Log("mysdk: vungle tryLoadBanner not enable");

                AdCallBack cb = cbFullLoad;
                cbFullLoad = null;
                cb(AD_State.AD_LOAD_FAIL);
            }
        }

        public override void loadFull(bool isSplash, AdCallBack cb)
        {
            Debug.Log("mysdk: vungle loadFull");
            cbFullLoad = cb;
            // Fresh requests only: while loading or loaded, cb stays in cbFullLoad unfired.
            if (!isFullLoading && !isFullLoaded)
            {
                FullTryLoad = 0;
                tryLoadFull(isSplash);
            }
            else
            {
                Debug.Log("mysdk: vungle loadFull isloading or isloaded");
            }
        }
        /// <summary>
        /// Drops any stored show callback and returns false without invoking cb. The branch would
        /// reset the retry counter and the loaded flag, but getFullLoaded returns false, so it is
        /// not entered.
        /// </summary>
        public override bool showFull(AdCallBack cb)
        {
            Debug.Log("mysdk: vungle showFull");
            cbFullShow = null;
            if (getFullLoaded())
            {
                Debug.Log("mysdk: vungle showFull 1");
                FullTryLoad = 0;
                isFullLoaded = false;
            }
            return false;


        }
        public override bool getGiftLoaded()
        {
            return false;

        }
        /// <summary>
        /// Rewarded counterpart of the take-clear-fire pattern, using cbGiftLoad.
        /// </summary>
        protected override void tryloadGift()
        {
            if (cbGiftLoad != null)
            {
                Debug.Log("mysdk: vungle tryloadGift not enable");
                AdCallBack cb = cbGiftLoad;
                cbGiftLoad = null;
                cb(AD_State.AD_LOAD_FAIL);
            }
        }
        public override void loadGift(AdCallBack cb)
        {
            Debug.Log("mysdk: vungle loadGift");
            cbGiftLoad = cb;
            // A gift already loading or loaded keeps cb pending instead of failing it now.
            if (!isGiftLoading && !isGiftLoaded)
            {
                GiftTryLoad = 0;
                tryloadGift();
            }
            else
            {
                Debug.Log("mysdk: vungle loadGift isloading or isloaded");
            }
        }
        /// <summary>
        /// Returns false without invoking cb. Because getGiftLoaded returns false, isGiftLoaded is
        /// left as the base class holds it.
        /// </summary>
        public override bool showGift(AdCallBack cb)
        {
            Debug.Log("mysdk: vungle showGift");
            cbGiftShow = null;
            if (getGiftLoaded())
            {
                isGiftLoaded = false;
            }

            return false;

        }
   
    }
}
