using System.Collections.Generic;
using UnityEngine;

namespace selnero.sdk
{
    /// <summary>
    /// Load and show state of one banner slot of one adapter.
    /// </summary>
    public class BannerOb
    {
        public bool isBNLoading;
        /// <summary>
        /// Set when the banner has been asked to show, even if nothing could be shown yet.
        /// </summary>
        public bool isBNShow;
    }

    /// <summary>
    /// One ad network, as AdsHelper sees it. AdsHelper keeps the adapters as components on its own
    /// GameObject and asks them in the order they were added. Every member answers "nothing
    /// available" unless an adapter overrides it, so an adapter only overrides what its network
    /// does. Load callbacks are stored in the cb* fields and called once, by the adapter, when the
    /// load ends; show methods return false when nothing was shown.
    /// </summary>
    public abstract class AdsBase : MonoBehaviour
    {
        public AdCallBack cbBanner;
        /// <summary>
        /// Banner slots by type: 0 is the menu and play banner, 1 the banner under the end-of-level
        /// popups. Filled at construction, so adapters can index both before Awake.
        /// </summary>
        public Dictionary<int, BannerOb> dicBanner = new Dictionary<int, BannerOb>()
        {
            { 0, new BannerOb() },
            { 1, new BannerOb() }
        };
        public int BNTryLoad;

        public AdCallBack cbFullLoad;
        public AdCallBack cbFullShow;
        public bool isFullLoading;
        public bool isFullLoaded;
        public int FullTryLoad;

        public AdCallBack cbGiftLoad;
        public AdCallBack cbGiftShow;
        public bool isGiftLoading;
        public bool isGiftLoaded;
        public int GiftTryLoad;

        /// <summary>
        /// Called once by AdsHelper in its Awake, after every adapter is on the GameObject.
        /// </summary>
        public virtual void InitAds()
        {
        }

        /// <summary>
        /// Short name used in the "mysdk:" log lines.
        /// </summary>
        public virtual string getname()
        {
            return GetType().Name;
        }

        protected virtual void tryLoadBanner(int type)
        {
        }

        public virtual void loadBanner(int type, AdCallBack cb)
        {
            if (cb != null)
            {
                cb(AD_State.AD_LOAD_FAIL);
            }
        }

        /// <summary>
        /// pos is the screen edge: 0 top, 1 bottom.
        /// </summary>
        public virtual bool showBanner(int type, int pos, AdCallBack cb)
        {
            return false;
        }

        public virtual bool showBanner(int type, Rect poscustom, AdCallBack cb)
        {
            return false;
        }

        public virtual void hideBanner(int type)
        {
            dicBanner[type].isBNShow = false;
        }

        public virtual void destroyBanner(int type)
        {
        }

        protected virtual void tryLoadNative()
        {
        }

        public virtual void loadNative(AdCallBack cb)
        {
            if (cb != null)
            {
                cb(AD_State.AD_LOAD_FAIL);
            }
        }

        public virtual bool showNative(Rect pos, AdCallBack cb)
        {
            return false;
        }

        public virtual void hideNative()
        {
        }

        public virtual bool getFullLoaded()
        {
            return isFullLoaded;
        }

        protected virtual void tryLoadFull(bool isSplash)
        {
        }

        public virtual void loadFull(bool isSplash, AdCallBack cb)
        {
            if (cb != null)
            {
                cb(AD_State.AD_LOAD_FAIL);
            }
        }

        /// <summary>
        /// Returns true when the ad was put on screen; cb then learns how it ended (AD_CLOSE).
        /// </summary>
        public virtual bool showFull(AdCallBack cb)
        {
            return false;
        }

        public virtual bool getGiftLoaded()
        {
            return isGiftLoaded;
        }

        protected virtual void tryloadGift()
        {
        }

        public virtual void loadGift(AdCallBack cb)
        {
            if (cb != null)
            {
                cb(AD_State.AD_LOAD_FAIL);
            }
        }

        /// <summary>
        /// Returns true when the ad was put on screen; cb then learns whether the reward was
        /// earned (AD_REWARD_OK) and when it closed.
        /// </summary>
        public virtual bool showGift(AdCallBack cb)
        {
            return false;
        }
    }
}
