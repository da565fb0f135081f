using PathCreation;
using UnityEngine;

/// <summary>
/// Timo on the level map: stands on a path and, while move is set, walks it at speed units a
/// second until its end.
/// </summary>
public class TimoOnPath : MonoBehaviour
{
    public bool move;
    public float speed = 3f;
    private PathCreator pathCreator;
    private float distance;

    void Update()
    {
        if (move && pathCreator != null)
        {
            VertexPath path = pathCreator.path;
            distance = Mathf.Min(distance + speed * Time.deltaTime, path.length);
            transform.position = path.GetPointAtDistance(distance);
            if (distance >= path.length)
                move = false;
        }
    }

    public void ChangePosition(PathCreator path)
    {
        pathCreator = path;
        distance = 0;
        transform.position = pathCreator.path.GetPointAtDistance(distance);
    }

    public void GoEndOfPath()
    {
        distance = pathCreator.path.length;
        transform.position = pathCreator.path.GetPointAtDistance(distance);
    }
}
