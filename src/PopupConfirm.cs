/*
 * Shows a reusable confirm dialog with a title, a message and up to two labelled buttons, each
 * tied to its own callback. Show opens the popup, then initpop fills the texts, stores both
 * callbacks and rebinds both buttons. Pressing either button plays a click and hides the popup.
 * Only after the hide finishes does the matching stored callback run, with this popup as its
 * argument.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PopupConfirm : SingletonPopup<PopupConfirm>
{
    public Button btClose;
    public Text Title;
    public Text Msg;
    public Button btYes;
    public Button btNo;
    // Start is called before the first frame update
    void Start()
    {
        // The close button is wired once here, unlike Yes and No, because its action is the same
        // for every Show.
        btClose.onClick.AddListener(() => {
            GameManager.Instance.audio.PlaySound("click");
            OnCloseClick();
        });
    }

    /// <summary>
    /// Both callbacks are overwritten on every Show, so only those from the latest call can fire.
    /// </summary>
    private Action<PopupConfirm> clickYes = null;
    private Action<PopupConfirm> clickNo = null;
    // Update is called once per frame
    void Update()
    {
        
    }

    public void Show(string title,string msg, string yes="", Action<PopupConfirm> onclickYes = null, string no = "", Action<PopupConfirm> onclickNo = null)
    {
        Show();
        initpop(title,msg, yes, onclickYes, no, onclickNo);
    }

    private void initpop(string title, string msg, string yes, Action<PopupConfirm> onclickYes, string no, Action<PopupConfirm> onclickNo)
    {
        Title.text = title;
        Msg.text = msg;
        clickYes = onclickYes;
        clickNo = onclickNo;
        // The label is read from each button's first child, so the button must keep its Text as
        // child 0.
        var textYes = btYes.transform.GetChild(0).GetComponent<Text>();
        var textNo = btNo.transform.GetChild(0).GetComponent<Text>();
        textYes.text = yes ;
        textNo.text = no;

        // The singleton is reused, so without clearing, each Show would stack another handler and
        // one click would fire several times.
        btYes.onClick.RemoveAllListeners();
        btYes.onClick.AddListener(() => {
            onclickyesno(true);
        });

        btNo.onClick.RemoveAllListeners();
        btNo.onClick.AddListener(() => {
            onclickyesno(false);
        });

        // A null or empty label hides its button. For example, Show("Quit", "Sure?", "Yes") leaves
        // only Yes visible, because no defaults to "".
        if (yes==null || yes.Length==0)
        {
            btYes.gameObject.SetActive(false);
        }
        else
        {
            btYes.gameObject.SetActive(true);
        }
        if (no == null || no.Length == 0)
        {
            btNo.gameObject.SetActive(false);
        }
        else
        {
            btNo.gameObject.SetActive(true);
        }
    }

    private void onclickyesno(bool isyes)
    {
        GameManager.Instance.audio.PlaySound("click");
        // The callback runs in Hide's completion action, so the chosen action starts only after
        // the popup is gone. The early return makes at most one callback fire per click.
        Hide(()=> {
            if (isyes)
            {
                clickYes?.Invoke(this);
                return;
            }
            clickNo?.Invoke(this);
        });
    }
}
