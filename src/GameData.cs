/*
 * Keeps the player's gold and crystal counts, skin ownership and skin selection in PlayerPrefs.
 * The properties hold copies of the stored values for display.
 */
using UnityEngine;

public class GameData : MonoBehaviour
{
    public int gold { get; private set; }
    public int crystal { get; private set; }

    void Awake()
    {
        gold = PlayerPrefs.GetInt("game_data_gold", 0);
        crystal = PlayerPrefs.GetInt("game_data_crystal", 0);
    }

    public bool addGold(int va)
    {
        // Re-reads the stored amount first, then applies va only if the total stays zero or above.
        // With 30 gold, addGold(-50) returns false and changes nothing.
        gold = PlayerPrefs.GetInt("game_data_gold", 0);
        if (gold + va >= 0)
        {
            gold += va;
            PlayerPrefs.SetInt("game_data_gold", this.gold);
            return true;
        }
        return false;
    }

    public bool addCrystal(int va)
    {
        crystal = PlayerPrefs.GetInt("game_data_crystal", 0);
        if (crystal + va >= 0)
        {
            crystal += va;
            PlayerPrefs.SetInt("game_data_crystal", this.crystal);
            return true;
        }
        return false;
    }

    public int getStatusSkin(int skinType, int skinid)
    {
        //normal k thể mua
        if (skinid == 1 && skinType != (int)SkinType.Bag)
        {
            return 1;
        }
        // Skin 1 of every type except Bag counts as owned (1). Other skins read a 0 or 1 flag from
        // a key such as key_skindata_2_5.
        return PlayerPrefs.GetInt("key_skindata_" + skinType + '_' + skinid, 0);
    }

    public void unlockSkin(int skinType, int skinid)
    {
        PlayerPrefs.SetInt("key_skindata_" + skinType + '_' + skinid, 1);
    }

    public int getSkinUse(int skinType)
    {
        // Bag defaults to skin 0 and every other type to skin 1.
        return (skinType == (int)SkinType.Bag) ? PlayerPrefs.GetInt("key_skin_use_" + skinType, 0) : PlayerPrefs.GetInt("key_skin_use_" + skinType, 1);

    }

    public void useSkin(int skinType, int skinid)
    {
        PlayerPrefs.SetInt("key_skin_use_" + skinType, skinid);
    }
}
