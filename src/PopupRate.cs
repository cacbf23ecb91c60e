using UnityEngine;
using UnityEngine.UI;
using selnero;
using selnero.sdk;

/// <summary>
/// Asks the player for a one-to-five star rating and sends them to the rating page only when they
/// chose three stars or more. The five star buttons set starrate and fill every star up to the
/// tapped one; the Rate button closes the popup and checks starrate.
/// </summary>
public class PopupRate : SingletonPopup<PopupRate>
{
    public Button btClose;
    public Transform groupStar;
    public Button btRate;
    public Sprite[] spStar;

    int starrate;
    void Start()
    {

        btClose.onClick.AddListener(() =>
        {
            OnCloseClick();
        });
        for (int i = 0; i < 5; i++)
        {
            var idx = i;
            groupStar.GetChild(i).GetComponent<Button>().onClick.AddListener(() =>
            {
                onclickStar(idx);
            });
        }
        btRate.onClick.AddListener(() => {
            onclickRate();
        });
    }
    void Update()
    {

    }
    public void Show()
    {
        base.Show();
    }

    void onclickStar(int idx)
    {
        GameManager.Instance.audio.PlaySound("click", 1, 0);
        // Tapping the third star (idx 2) sets a rating of 3 and fills stars 0 to 2 with the second
        // sprite.
        starrate = idx + 1;
        for (int i = 0; i < 5; i++)
        {
            if (i <= idx)
            {
                groupStar.GetChild(i).GetComponent<Image>().sprite = spStar[1];
            }
            else
            {
                groupStar.GetChild(i).GetComponent<Image>().sprite = spStar[0];
            }
        }
    }
    void onclickRate()
    {
        GameManager.Instance.audio.PlaySound("click", 1, 0);
        Hide();
        // starrate starts at 0, so pressing Rate without choosing a star just closes the popup.
        if (starrate > 2)
        {
            GameHelper.Instance.rate();
        }
    }
}
