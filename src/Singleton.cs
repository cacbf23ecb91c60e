/*
 * Keeps one static instance per component type. Awake stores this object's T component, and
 * Instance falls back to a scene-wide search while none is stored.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;
    public static T Instance
    {
        get
        {
            if(_instance==null)
            {
                _instance =FindObjectOfType<T>();
            }
            return _instance;
        }
    }

    private void Awake()
    {
        _instance = GetComponent<T>();
    }
}
