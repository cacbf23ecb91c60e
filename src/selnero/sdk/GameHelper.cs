using UnityEngine;

namespace selnero.sdk
{
    /// <summary>
    /// Scene helper for app-level actions. Before its Awake runs, Instance falls back to a scene
    /// search.
    /// </summary>
    public class GameHelper : MonoBehaviour
    {
        private static GameHelper _instance;
        public static GameHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<GameHelper>();
                }
                return _instance;
            }
        }

        void Awake()
        {
            _instance = this;
        }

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
