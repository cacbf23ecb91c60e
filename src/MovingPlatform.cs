/*
 * Moves the object along a linear local path with DOTween, looping without end, and can start
 * itself after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    public bool autoStart;
    public Vector3[] path;
    public Ease ease;
    public LoopType loopType;
    public float duration;
    public float startDelay;
    private Tweener tween;

    // Start is called before the first frame update
    IEnumerator Start()
    {
        if (autoStart)
        {
            yield return new WaitForSeconds(startDelay);
            Play();
        }
    }

    public void Move()
    {
        tween = transform.DOLocalPath(path, duration, PathType.Linear, PathMode.Full3D);
        // A loop count of -1 makes the tween repeat until it is killed.
        tween.SetLoops(-1, loopType).SetEase(ease);
    }

    public void Play()
    {
        // Killing first stops an earlier tween from driving the transform alongside the new one.
        tween?.Kill();
        Move();
    }

    public void Pause()
    {
        tween?.Pause();
    }
}
