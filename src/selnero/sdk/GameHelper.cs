using UnityEngine;

namespace selnero.sdk
{
    /// <summary>
    /// Scene helper for app-level actions.
    /// </summary>
    public class GameHelper : Singleton<GameHelper>
    {
        /// <summary>
        /// Opens this game's store page: the market form on Android opens the store app, the
        /// https form elsewhere opens in a browser.
        /// </summary>
        public void rate()
        {
#if UNITY_ANDROID
            string url = string.Format(AppConfig.urlstore, AppConfig.appid);
#else
            string url = string.Format(AppConfig.urlstorehttp, AppConfig.appid);
#endif
            Debug.Log("mysdk: rate open " + url);
            Application.OpenURL(url);
        }
    }
}
