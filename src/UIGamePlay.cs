/*
 * Exposes win and lose display calls through a shared singleton instance.
 */
using UnityEngine;

public class UIGamePlay : Singleton<UIGamePlay>
{
    public void ShowWin() {}
    public void ShowLose() {}
}
