/*
 * Owns the screen stack, where index 0 is the current screen and entry i gets sibling index
 * Count-i-1 so the top draws last. Awake gathers the child BaseScreens into the stack and
 * deactivates them; Start measures the safe area into the shared dytouch offset and opens
 * MainScreen. Screens call back into this manager to register, move to the top, renumber and
 * finish themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenManager : MonoBehaviour
{
    /// <summary>
    /// Fraction of screen height by which panels shift down to clear the unsafe top area; stays 0
    /// when the safe area is full height.
    /// </summary>
    public static float dytouch;
    public static ScreenManager Instance;
    public List<BaseScreen> stack { get; private set; }
    public BaseScreen CurrScr { get; private set; }
    public BaseScreen[] listScrPrefabs;

    private void Awake()
    {
        Instance = this;
        stack = new List<BaseScreen>();
        loadStart();
    }

    // Start is called before the first frame update
    void Start()
    {
        float h = Screen.height;
        float hs = Screen.safeArea.height;
        Debug.Log("mysdk: h=" + h + ", hs=" + hs + "y=" + Screen.safeArea.y);
        if (hs < h)
        {
            // Example: height 2400, safe height 2300, safe y 40 gives 60 / 6720, about 0.0089.
            dytouch = (h - hs - Screen.safeArea.y) / (2.8f * h);
        }

        SingletonScreen<MainScreen>.Instance.Show();
    }

    void loadStart()
    {
        for(int i=0; i < this.transform.childCount; i++)
        {
            BaseScreen scr = this.transform.GetChild(i).GetComponent<BaseScreen>();
            if (scr != null)
            {
                stack.Add(scr);
                scr.gameObject.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Stack entries are searched before prefabs and the first type match wins; the new instance is
    /// parented here and not added to the stack by this method.
    /// </summary>
    public T checkAndInstantiatePrefab<T>()
    {
        GameObject ob = null;

        for (int i = 0; i < stack.Count; i++)
        {
            if (isOfType<T>(stack[i]))
            {
                return stack[i].gameObject.GetComponent<T>();
            }
        }

        for(int i=0; i < listScrPrefabs.Length; i++)
        {
            if(isOfType<T>(listScrPrefabs[i]))
            {
                ob = Instantiate(listScrPrefabs[i].gameObject, this.transform);
                break;
            }
        }

        return ob.GetComponent<T>();
    }

    bool isOfType<T>(object va)
    {
        return va is T;
    }

    public bool containScr(BaseScreen scr)
    {
        return stack.Contains(scr);
    }

    /// <summary>
    /// Also true for an empty stack, so MoveScreenToTopStack does nothing then.
    /// </summary>
    public bool isTopStack(BaseScreen scr)
    {
        if (stack.Count == 0 || stack[0] == scr)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Deactivating the others runs their OnDisable, so each covered screen gets onPause and
    /// onStop.
    /// </summary>
    public void setCurrScr(BaseScreen scr)
    {
        CurrScr = scr;
        for(int i=0; i < stack.Count; i++)
        {
            if(stack[i]!=scr)
            {
                stack[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// With [A,B,C] and C moved: removal leaves [A,B], A gets 1 and B gets 0 and both are
    /// deactivated, then C is inserted first and gets 2.
    /// </summary>
    public bool MoveScreenToTopStack(BaseScreen scr)
    {
        if (isTopStack(scr))
            return false;

        if (stack.Remove(scr))
        {
            for (int i = 0; i < stack.Count; i++)
            {
                stack[i].ChangeSortOrder(stack.Count - i - 1);
                stack[i].gameObject.SetActive(false);
            }
            stack.Insert(0, scr);
            scr.gameObject.SetActive(true);
            scr.ChangeSortOrder(stack.Count - 1);
            CurrScr = scr;
        }

        return true;
    }

    public void ResetOrder()
    {
        if (stack.Count > 0)
        {
            for (int i = 0; i < stack.Count; ++i)
            {
                stack[i].ChangeSortOrder(stack.Count - i - 1);
            }
        }
    }

    /// <summary>
    /// If the finished screen was on top, the next one becomes current, is reactivated and replays
    /// its show animation; otherwise it is just removed and the rest renumbered. The GameObject is
    /// destroyed in every case, including when it was not in the stack.
    /// </summary>
    public void finishScreen(BaseScreen scr)
    {
        if (containScr(scr))
        {
            if (stack[0] == scr)
            {
                stack.RemoveAt(0);
                if (stack.Count == 0)
                {
                    CurrScr = null;
                }
                else
                {
                    CurrScr = stack[0];
                    CurrScr.gameObject.SetActive(true);
                    CurrScr.Reshow();
                }
            }
            else
            {
                stack.Remove(scr);
                ResetOrder();
            }
        }

        DestroyImmediate(scr.gameObject);
    }
}
