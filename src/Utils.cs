/*
 * Reports test mode when the saved IsTest preference equals one; default zero.
 */
using UnityEngine;

public class Utils
{
    public static bool IsTest => PlayerPrefs.GetInt("IsTest", 0) == 1;
}
