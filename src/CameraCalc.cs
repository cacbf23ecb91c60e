/*
 * Fixes the main camera's visible width at nine world units on any screen.
 */
using DG.Tweening;
using UnityEngine;

public class CameraCalc : MonoBehaviour
{
    private Camera main;
    void Awake()
    {
        main = Camera.main;
        // At 720x1280 this gives 8; at 1080x2400 it gives 8*(1.875/1.5)=10, and either way the
        // width is 2*size*aspect=9.
        main.orthographicSize = 8 * (((float)Screen.height / 1280) / ((float)Screen.width / 720));
    }
}
