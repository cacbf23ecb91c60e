/*
 * Shows tutorial objects one at a time in ascending order. Each object registers itself in a
 * static list during Awake when the level is below 100 and either the mode is non-zero or the
 * level is at most 5. Every object starts hidden and startTut reveals the first one. When an
 * object's line raises cutEven, that object hides, and if it is first in the list it is dropped
 * and nextTut reveals the next one that still has a line. Because the list is static,
 * reset4NewPlay must clear it between plays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HanTut : MonoBehaviour, IEquatable<HanTut>, IComparable<HanTut>
{
    static List<HanTut> listOrderTut= new List<HanTut>();

    public Rope2D line;
    public int order;


    private void Awake()
    {
        int _mode = PlayerPrefs.GetInt("mode_level", 0);
        if (PrefsUtils.CurrentLevel < 100)
        {
            // && binds tighter than ||, so this reads as (mode 0 and level ≤ 5) or any non-zero
            // mode.
            if (_mode == 0 && PrefsUtils.CurrentLevel <= 5 || _mode != 0)
            {
                listOrderTut.Add(this);
                // Sort uses CompareTo on order, so the lowest order is always at index 0.
                listOrderTut.Sort();
                if (line != null)
                {
                    line.cutEven.AddListener(()=> {
                        gameObject.SetActive(false);
                        if(listOrderTut.Count > 0 && listOrderTut[0].line == line)
                        {
                            listOrderTut.RemoveAt(0);
                            nextTut();
                        }
                        // Clearing line lets nextTut skip this object if it is still listed
                        // farther back.
                        line = null;
                    });
                }
            }
        }
        gameObject.SetActive(false);
    }
    void Start()
    {
       
    }
    public override bool Equals(object obj)
    {
        if (obj == null) return false;
        HanTut objAsPart = obj as HanTut;
        if (objAsPart == null) return false;
        else return Equals(objAsPart);
    }
    public bool Equals(HanTut other)
    {
        if (other == null) return false;
        // Equality compares order only, so two tutorials with the same order count as equal.
        return (this.order.Equals(other.order));
    }
    public int CompareTo(HanTut comparePart)
    {
        // A null value means that this object is greater.
        if (comparePart == null)
            return 1;

        else
            return this.order.CompareTo(comparePart.order);
    }

    public static void reset4NewPlay()
    {
        listOrderTut.Clear();
    }
    public static void startTut()
    { 
        if(listOrderTut.Count > 0)
        {
            listOrderTut[0].gameObject.SetActive(true);
        }
    }
    public static void nextTut()
    {
        int count = 0;
        // The counter caps the loop at 100 passes.
        while(listOrderTut.Count > 0 && count<100)
        {
            count++;
            if (listOrderTut[0].line != null)
            {
                listOrderTut[0].gameObject.SetActive(true);
                return;
            }
            else
            {
                listOrderTut.RemoveAt(0);
            }
        }
    }
}
