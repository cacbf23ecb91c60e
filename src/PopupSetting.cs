/*
 * Settings popup with toggles for sound effects and music, a purchase-restore button and a rate
 * button. The toggles flip the audio manager's SoundOn or MusicOn between 0 and 1 and redraw the
 * icon from the matching sprite array, where index 1 stands for on. Start draws both icons once
 * from the current settings.
 */
using UnityEngine;
using UnityEngine.UI;
using selnero;
using selnero.sdk;

public class PopupSetting : SingletonPopup<PopupSetting>
{
    public Button btclose;
    public Button btSound;
    public Button btMusic;
    public Button btStore;
    public Button btRate;

    public Sprite[] spSound;
    public Sprite[] spMusic;
    // Start is called before the first frame update
    void Start()
    {
        btclose.onClick.AddListener(() => {
            GameManager.Instance.audio.PlaySound("click", 1, 0);
            OnCloseClick();
        });
        btSound.onClick.AddListener(()=>
        {
            onclickSound();
        });
        btMusic.onClick.AddListener(()=>
        {
            onclickMusic();
        });
        btStore.onClick.AddListener(() => {
            onclickRestore();
        });
        btRate.onClick.AddListener(() => {
            onclickRate();
        });
        initBtSound();
        initBtMusic();
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void Show()
    {
        base.Show();
    }
    void initBtSound()
    {
        // The icon is the first child of the button; a value of 1 picks the on sprite, any other
        // value the off sprite.
        if (GameManager.Instance.audio.SoundOn == 1)
        {
            btSound.transform.GetChild(0).GetComponent<Image>().sprite = spSound[1];
        }
        else
        {
            btSound.transform.GetChild(0).GetComponent<Image>().sprite = spSound[0];
        }
    }
    void initBtMusic()
    {
        if (GameManager.Instance.audio.MusicOn == 1)
        {
            btMusic.transform.GetChild(0).GetComponent<Image>().sprite = spMusic[1];
        }
        else
        {
            btMusic.transform.GetChild(0).GetComponent<Image>().sprite = spMusic[0];
        }
    }
    void onclickSound()
    {
        // Any value other than 0 is treated as on and switched to 0.
        if (GameManager.Instance.audio.SoundOn == 0)
        {
            GameManager.Instance.audio.SoundOn = 1;
        }
        else
        {
            GameManager.Instance.audio.SoundOn = 0;
        }
        initBtSound();
        // The click is played after the toggle, so it is silent when sound has just been switched
        // off.
        GameManager.Instance.audio.PlaySound("click", 1, 0);
    }
    void onclickMusic()
    {
        // The click plays before the music flag changes, since it is a sound effect rather than
        // music.
        GameManager.Instance.audio.PlaySound("click", 1, 0);
        if (GameManager.Instance.audio.MusicOn == 0)
        {
            GameManager.Instance.audio.MusicOn = 1;
        }
        else
        {
            GameManager.Instance.audio.MusicOn = 0;
        }
        initBtMusic();
    }
    void onclickRestore()
    {
        GameManager.Instance.audio.PlaySound("click", 1, 0);
        InappHelper.Instance.RestorePurchases();
    }

    void onclickRate()
    {
        GameManager.Instance.audio.PlaySound("click", 1, 0);
        // The rating page is opened from the hide callback, once the popup has finished closing.
        Hide(() =>
        {
            GameHelper.Instance.rate();
        });
    }
}
