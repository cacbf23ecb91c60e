using UnityEngine;

namespace selnero.sdk
{
    /// <summary>
    /// What an ad network answers about a load or a show. Each callback receives one of these.
    /// </summary>
    public enum AD_State
    {
        AD_LOAD_OK,
        AD_LOAD_FAIL,
        AD_SHOW,
        AD_SHOW_FAIL,
        AD_CLOSE,
        AD_REWARD_OK,
        AD_REWARD_FAIL
    }

    public delegate void AdCallBack(AD_State state);

    /// <summary>
    /// 1 when a rewarded ad became ready while the progress overlay waited, 0 when it gave up.
    /// </summary>
    public delegate void onSHowPgr(int state);

    /// <summary>
    /// Gets the downloaded texture, or null when the download failed.
    /// </summary>
    public delegate void onLoadImage(Texture2D texture);
}
