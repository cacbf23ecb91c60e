using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The skins the inspector lists on SkinData: six of each kind, ids 1 to 6. Skin 1 is the free
/// starting one (GameData owns it, bags aside); the others are bought with gold or gems or unlocked
/// by a rewarded ad. SkinData.init multiplies gold and gem prices by 4.
/// </summary>
public static class SkinTable
{
    /// <summary>
    /// How each id 1..6 is bought, and its price.
    /// </summary>
    static readonly TypeBuySKin[] buyTypes =
    {
        TypeBuySKin.money, TypeBuySKin.money, TypeBuySKin.None, TypeBuySKin.gem, TypeBuySKin.money, TypeBuySKin.gem,
    };
    static readonly int[] prices = { 25, 50, 0, 5, 100, 10 };

    public static void Fill(SkinData data)
    {
        data.listShirts = Make("shirt", id => new[] { "shirt_" + id + "_a", "shirt_" + id + "_b", "skirt_" + id });
        data.listHair = Make("hair", id => new[] { "hair_" + id, "hat_" + id, "eyebrow_" + id });
        data.listShoes = Make("shoes", id => new[] { "shoes_" + id });
        data.listBags = Make("bag", id => new[] { "bag_" + id });
        data.listEarRings = Make("earring", id => new[] { "earring_" + id });
    }

    static List<SkinOb> Make(string kind, System.Func<int, string[]> sprites)
    {
        List<SkinOb> list = new List<SkinOb>();
        for (int id = 1; id <= 6; id++)
        {
            list.Add(new SkinOb
            {
                id = id,
                name = kind + " " + id,
                Spritehumbnail = StartUi.Sp(kind + "_" + id + "_thumb"),
                spSkin = StartUi.Sps(sprites(id)),
                typeBuy = buyTypes[id - 1],
                price = prices[id - 1],
            });
        }
        return list;
    }
}
