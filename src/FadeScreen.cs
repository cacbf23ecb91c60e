/*
 * Resets the fade image to opaque black and plays its Animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FadeScreen : Singleton<FadeScreen>
{
    public Animation fade;

    public void Show()
    {
        fade.GetComponent<Image>().color = Color.black;
        fade.Play();
    }
}
