using UnityEngine;

public class AnimatedTimo
{
    /// <summary>
    /// GameObject representing the head of the Timo
    /// </summary>
    public GameObject timoHead;

    /// <summary>
    /// Current time along the path
    /// </summary>
    public float time;

    /// <summary>
    /// StartPosition of the animatedTimo
    /// </summary>
    public float yStart;
    public int groupPathId;
    public int pathId;

    /// <summary>
    /// Never set by the constructor, so it starts at 0 until assigned.
    /// </summary>
    public int pathCount;

    /// <summary>
    /// t is the starting time along the path, and y is yStart.
    /// </summary>
    public AnimatedTimo(GameObject h, float t, float y)
    {
        timoHead = h;
        time = t;
        yStart = y;
        pathId = 0;
    }

}
