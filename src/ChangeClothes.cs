/*
 * Dresses a character's sprite renderers from the skins currently in use in the game data, looking
 * each id up in the matching skin list. initSkin runs on every enable while the game manager
 * exists, and once more from Start, guarded by isInit. Each setter assigns its sprite to one or
 * more renderers, and a null sprite clears the renderer.
 */
using UnityEngine;

public class ChangeClothes : MonoBehaviour
{
	[SerializeField] SpriteRenderer hair, eyeBrown1, eyeBrown2, shirt1, shirt2, skirt, accessories, earRing,
        shoes1, shoes2,hat,lips;
    bool isInit;

    private void OnEnable()
    {
        if (GameManager.Instance != null)
        {
            initSkin();
        }
    }

    void Start()
    {
        // isInit only stops Start from repeating itself. OnEnable does not check it, so each
        // re-enable dresses the character again.
        if (!isInit)
        {
            isInit = true;
            initSkin();
        }
        
    }

    public void initSkin()
    {
        // Stored skin ids are 1-based, so subtract 1 for the list index.
        int idShirt = GameManager.Instance.gameData.getSkinUse((int)SkinType.Shirt) - 1;
        var spShirt = GameManager.Instance.skinData.listShirts[idShirt].spSkin;
        // Shirt skins supply three sprites: two shirt parts and the skirt.
        SetShirt(spShirt[0], spShirt[1], spShirt[2]);

        int idHair = GameManager.Instance.gameData.getSkinUse((int)SkinType.Hair) - 1;
        var spHair = GameManager.Instance.skinData.listHair[idHair].spSkin;
        // The second hair sprite goes to the hat renderer.
        SetHair(spHair[0], spHair[1]);

        int idShoes = GameManager.Instance.gameData.getSkinUse((int)SkinType.Shoes) - 1;
        var spShoes = GameManager.Instance.skinData.listShoes[idShoes].spSkin;
        SetShoes(spShoes[0]);

        int idBag = GameManager.Instance.gameData.getSkinUse((int)SkinType.Bag) - 1;
        // A stored bag id of 0 becomes -1, meaning no bag, so the accessory renderer is cleared.
        if (idBag >= 0)
        {
            var spBags = GameManager.Instance.skinData.listBags[idBag].spSkin;
            SetAccessories(spBags[0]);
        }
        else
        {
            SetAccessories(null);
        }

        int idEarRing = GameManager.Instance.gameData.getSkinUse((int)SkinType.Earing) - 1;
        var spEarRings = GameManager.Instance.skinData.listEarRings[idEarRing].spSkin;
        SetEarRing(spEarRings[0]);

    }

    public void SetHair(Sprite sr,Sprite sr2)
    {
        SetSprite(hair, sr);
        SetSprite(hat,sr2);
    }

    public void SetEyeBrown(Sprite sr)
    {
        // Both eyebrows share one sprite, assigned directly.
        eyeBrown1.sprite = sr;
        eyeBrown2.sprite = sr;
    }

    public void SetShirt(Sprite sr, Sprite sr2, Sprite sr3)
    {
        SetSprite(shirt1, sr);
        SetSprite(shirt2, sr2);
        SetSprite(skirt, sr3);
    }

    public void SetSkirt(Sprite sr)
    {
        skirt.sprite = sr;
    }

    public void SetAccessories(Sprite sr)
    {
        SetSprite(accessories, sr);
    }

    public void SetEarRing(Sprite sr)
    {
        SetSprite(earRing, sr);
    }

    /// <summary>
    /// The same sprite dresses both shoe renderers.
    /// </summary>
    public void SetShoes(Sprite sr)
    {
        SetSprite(shoes1, sr);
        SetSprite(shoes2, sr);

    }

    public void SetHat(Sprite sr)
    {
        hat.sprite = sr;
    }

    void SetSprite(SpriteRenderer a,Sprite b)
    {
        if (b != null)
        {
            a.sprite = b;
        }
        else
        {
            a.sprite = null;
        }
    }
}
