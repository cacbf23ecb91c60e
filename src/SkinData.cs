/*
 * Holds skin catalogues per category and prepares them. init gives each SkinOb its category, and
 * checkStatus then reads its owned status and in-use flag from the saved game data. Finally the
 * five lists are indexed by SkinType in dicSkin. init must run only once per instance, since
 * Dictionary.Add throws on a key already present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SkinOb
{
    public int id;
    public string name;
    public Sprite Spritehumbnail;
    public Sprite[] spSkin;

    public TypeBuySKin typeBuy;

    public int price;

    [NonSerialized]
    public SkinType typeskin;

    [NonSerialized]
    public int status;

    [NonSerialized]
    public bool isUse;

    /// <summary>
    /// typeskin must be set first, since it selects the save slot. With checkType true, a skin
    /// whose typeBuy is not none has its price multiplied in place, so 100 becomes 400 after one
    /// call and 1600 after two.
    /// </summary>
    public void checkStatus(bool checkType = false) {
        status = GameManager.Instance.gameData.getStatusSkin((int)typeskin, id);
        isUse = GameManager.Instance.gameData.getSkinUse((int)typeskin) == id;
        if (typeBuy != TypeBuySKin.none && checkType == true)
        {
            price *= 4;
        }
    }
}

public class SkinData : MonoBehaviour
{
    public List<SkinOb> listShirts;
    public List<SkinOb> listHair;
    public List<SkinOb> listShoes;
    public List<SkinOb> listBags;
    public List<SkinOb> listEarRings;

    public Dictionary<SkinType, List<SkinOb>> dicSkin = new Dictionary<SkinType, List<SkinOb>>();
    
    

    public void init()
    {
        for (int i = 0; i < listShirts.Count; i++)
        {

            listShirts[i].typeskin = SkinType.Shirt;

            listShirts[i].checkStatus(true);


        }
        for (int i = 0; i < listHair.Count; i++)
        {
            listHair[i].typeskin = SkinType.Hair;
            listHair[i].checkStatus(true);
            


        }
        for (int i = 0; i < listShoes.Count; i++)
        {
            listShoes[i].typeskin = SkinType.Shoes;
            listShoes[i].checkStatus(true);
            


        }
        for (int i = 0; i < listBags.Count; i++)
        {
            listBags[i].typeskin = SkinType.Bag;
            listBags[i].checkStatus(true);
            

        }
        for (int i = 0; i < listEarRings.Count; i++)
        {
            listEarRings[i].typeskin = SkinType.Earing;
            listEarRings[i].checkStatus(true);
            

        }


        dicSkin.Add(SkinType.Shirt, listShirts);
        dicSkin.Add(SkinType.Hair, listHair);
        dicSkin.Add(SkinType.Shoes, listShoes);
        dicSkin.Add(SkinType.Bag, listBags);
        dicSkin.Add(SkinType.Earing, listEarRings);
    }
}

/// <summary>
/// Null is 5 by implicit numbering and has no list in dicSkin.
/// </summary>
public enum SkinType
{
    Shirt = 0,
    Hair = 1,
    Shoes = 2,
    /// <summary>
    /// Bag is 3 and Earing is 4 by implicit numbering; these values are cast to int as save keys,
    /// so reordering the members would change them.
    /// </summary>
    Bag,
    Earing,
    Null,
}
