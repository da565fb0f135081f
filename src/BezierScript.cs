/*
 * Draws a cubic Bezier curve as editor gizmos from four scene transforms. It marks sampled points
 * along the curve with spheres and draws the two handle lines that run from each endpoint to its
 * neighbouring control point.
 */
using UnityEngine;

public class BezierScript : MonoBehaviour
{

    [SerializeField] private Transform[] controlPoints;
    private Vector2 gizmosPosition;

    private void OnDrawGizmos()
    {
        // Samples about 21 points at t = 0, 0.05, and so on; t = 1 is drawn only if float
        // accumulation keeps t at or below 1.
        for (float t = 0; t <= 1; t += 0.05f)
        {
            // Bernstein weights (1-t)^3, 3(1-t)^2 t, 3(1-t) t^2 and t^3 sum to 1; at t = 0.5 they
            // are 0.125, 0.375, 0.375 and 0.125. controlPoints needs at least four entries, and
            // assigning to the Vector2 drops z.
            gizmosPosition = Mathf.Pow(1 - t, 3) * controlPoints[0].position + 3f * Mathf.Pow(1 - t, 2f) * t * controlPoints[1].position + 3f * (1 - t) * Mathf.Pow(t, 2) * controlPoints[2].position + Mathf.Pow(t, 3) * controlPoints[3].position;
            Gizmos.DrawSphere(gizmosPosition, 0.25f);
        }

        Gizmos.DrawLine(new Vector2(controlPoints[0].position.x, controlPoints[0].position.y), new Vector2(controlPoints[1].position.x, controlPoints[1].position.y));
        Gizmos.DrawLine(new Vector2(controlPoints[2].position.x, controlPoints[2].position.y), new Vector2(controlPoints[3].position.x, controlPoints[3].position.y));
    }
}
