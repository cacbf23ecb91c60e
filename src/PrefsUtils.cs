/*
 * Wraps PlayerPrefs integers for level progress and whether the remove-ads pack is still offered.
 */
using UnityEngine;

public static class PrefsUtils
{
    public static int CurrentLevel
    {
        get
        {
            return PlayerPrefs.GetInt("CurrentLevel", 1);
        }

        set
        {
            PlayerPrefs.SetInt("CurrentLevel", value);
            // Any level change sets CurrentLevelId to 0, although it reads as 1 before it is first
            // saved.
            CurrentLevelId = 0;
        }
    }
    public static int EnableRemoveAdsPack
    {
        get
        {
            // Reads 1 until a completed purchase stores 0.
            return PlayerPrefs.GetInt("enable_remove_ads_pack", 1);
        }

        set
        {
            PlayerPrefs.SetInt("enable_remove_ads_pack", value);
        }
    }

    public static int CurrentLevelId
    {
        get
        {
            return PlayerPrefs.GetInt("CurrentLevelId", 1);
        }

        set
        {
            PlayerPrefs.SetInt("CurrentLevelId", value);
        }
    }
}
