/*
 * Serializable holder of ad ID strings for Android and iOS: app, banner, Full and reward.
 */
using System;
using UnityEngine;

[Serializable]
public class AdsId
{
    public string andAppId;

    public string andBannerId;

    public string andFullId;

    public string andRewardId;

    public string iosAppId;

    public string iosBannerId;

    public string iosFullId;

    public string iosRewardId;
}
