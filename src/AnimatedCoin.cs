/*
 * Bundles a coin object with a time value and a starting y position.
 */
using UnityEngine;

public class AnimatedCoin
{
    public GameObject coin;
    public float time;
    public float yStart;

    public AnimatedCoin(GameObject c, float t, float y)
    {
        this.coin = c;
        this.time = t;
        this.yStart = y;
    }
}
