/*
 * Caches one screen per type in a static field, fetched through
 * ScreenManager.checkAndInstantiatePrefab on the first access to Instance.
 */
using UnityEngine;
using UnityEngine.UI;
public class SingletonScreen<T> : BaseScreen where T : BaseScreen
{
    protected static T _instance;
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = ScreenManager.Instance.checkAndInstantiatePrefab<T>() ;
            }
            return _instance;
        }
    }
}
