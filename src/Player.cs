/*
 * Serializable holder for a player's name, streamer, identifiers, platform and device.
 */
using System;
using UnityEngine;

[Serializable]
public class Player
{
    public string name;
    public string streamerId;
    public string uniqueId;
    public string platform;
    public string deviceId;
}
