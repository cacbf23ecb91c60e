/*
 * Loads one level prefab at a time from Resources, choosing the folder from the saved mode, and
 * destroys the previous level first.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance;

    GameObject curLv;

    void Awake()
    {
        Instance = this;
    }

    public void LoadLevel(int lv)
    {
        KillLevel();

        if (lv > 100)
        {
            // Above level 100, the saved level id is replayed. When none is saved, a random id
            // from 1 to 99 is picked.
            lv = PrefsUtils.CurrentLevelId == 0 ? UnityEngine.Random.Range(1, 100) : PrefsUtils.CurrentLevelId;
        }

        int mode = PlayerPrefs.GetInt("mode_level", 0);

        GameObject prefab = null;

        if (mode == 0)
        {
            prefab = Resources.Load<GameObject>("Level/easy/Level_" + lv);
        }
        else if (mode == 1) {
            prefab = Resources.Load<GameObject>("Level/medium/Level_" + lv);
        }
        else if (mode == 2) {
            prefab = Resources.Load<GameObject>("Level/hard/Level_" + lv);
        }
        else
        {
            prefab = Resources.Load<GameObject>("Level/levelpkg/Level_" + lv);
        }

        // When the mode folder has no such prefab, ids are chosen the same way and tried under
        // Level/Level_ until one loads.
        while (prefab == null)
        {
            lv = PrefsUtils.CurrentLevelId == 0 ? UnityEngine.Random.Range(1, 100) : PrefsUtils.CurrentLevelId;
            prefab = Resources.Load<GameObject>("Level/Level_" + lv);
        }

        PrefsUtils.CurrentLevelId = lv;

        curLv = Instantiate(prefab);
        SingletonScreen<PlayScreen>.Instance.UpdateLevel();
    }

    public void KillLevel()
    {
        Singleton<FadeScreen>.Instance.Show();
        if (curLv != null)
        {
            // Deactivating first hides the level at once, since Destroy only takes effect at the
            // end of the frame.
            curLv.gameObject.SetActive(false);
            Destroy(curLv);
        }
    }
}
