/*
 * Serializable ranking: position and total overall, and within a streamer.
 */
using System;
using UnityEngine;

[Serializable]
public class Rank
{
    public int rank;
    public int total;
    public int rankByStreamer;
    public int totalByStreamer;
    
}
