/*
 * Registry for popups parented under this object. Awake gathers the child BasePopups into stack
 * and deactivates them; checkAndInstantiatePrefab resolves a popup type to an existing entry or a
 * fresh instance of a matching prefab. mTranparent is a backdrop kept one sibling index below the
 * top popup, and ResetOrder renumbers the stack so index 0 draws above the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : MonoBehaviour
{
    public static PopupManager Instance;

    [NonSerialized]
    public BasePopup CurrPop = null;

    [NonSerialized]
    public List<BasePopup> stack = new List<BasePopup>();
    public RectTransform mTranparent;
    public BasePopup[] listPopPrefabs;

    private void Awake()
    {
        // Instance is assigned in Awake so other objects' Start code can reach this manager.
        Instance = this;
        loadAwake();
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    void loadAwake()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            BasePopup pop = this.transform.GetChild(i).GetComponent<BasePopup>();
            if (pop != null)
            {
                stack.Add(pop);
                pop.gameObject.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Stack entries are searched before prefabs and the first type match wins; a new instance is
    /// created under this transform, and this method does not add it to stack.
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

        for (int i = 0; i < listPopPrefabs.Length; i++)
        {
            if (isOfType<T>(listPopPrefabs[i]))
            {
                ob = Instantiate(listPopPrefabs[i].gameObject, this.transform);
                break;
            }
        }

        return ob.GetComponent<T>();
    }

    private bool isOfType<T>(object va)
    {
        return va is T;
    }

    public bool containPop(BasePopup pop)
    {
        for(int i=0; i < stack.Count; i++)
        {
            if(stack[i] == pop)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// With active set, the backdrop takes the sibling index one below the top popup (top at 5
    /// gives 4) so it draws just behind it; with active cleared it is hidden only when no popups
    /// remain in the stack.
    /// </summary>
    public void ChangeTransparentOrder(Transform topPopupTransform, bool active)
    {
        if (active)
        {
            mTranparent.SetSiblingIndex(topPopupTransform.GetSiblingIndex() - 1);
            mTranparent.gameObject.SetActive(true);
        }
        else
        {
            if (stack.Count == 0)
                mTranparent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Entries after the first get Count-i-1, so with three entries stack[1] gets 1 and stack[2]
    /// gets 0. The backdrop is placed from stack[0]'s sort order before stack[0] is moved to Count,
    /// so the order of these steps matters.
    /// </summary>
    public void ResetOrder()
    {
        if (stack.Count > 0)
        {
            for (int i = 1; i < stack.Count; ++i)
            {
                stack[i].ChangeSortOrder(stack.Count - i - 1);
            }
            mTranparent.gameObject.SetActive(true);
            mTranparent.SetSiblingIndex(stack[0].SortOrder() - 1);
            stack[0].ChangeSortOrder(stack.Count);
        }
        else
        {
            mTranparent.gameObject.SetActive(false);
        }
    }
}
