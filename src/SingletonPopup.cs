/*
 * Gives each popup type a lazily resolved static instance, found or created through PopupManager
 * on first access.
 */
using UnityEngine;

public class SingletonPopup<T> : BasePopup where T : BasePopup
{
    protected static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = PopupManager.Instance.checkAndInstantiatePrefab<T>();
            }
            return _instance;
        }
    }
}
