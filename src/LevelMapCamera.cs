/*
 * Both arrows held cancel out, and MoveTo and MoveToCenter change only x without checking locked,
 * so code can still place a locked camera.
 */
using UnityEngine;

/// <summary>
/// Moves the map's camera sideways; the arrow keys scroll it while it isn't locked.
/// </summary>
public class LevelMapCamera : MonoBehaviour
{
    [SerializeField] private float centerX;
    [SerializeField] private float scrollSpeed = 10f;
    private bool locked;

    void Update()
    {
        if (locked)
            return;

        if (Input.GetKey(KeyCode.LeftArrow))
            transform.Translate(Vector3.left * scrollSpeed * Time.deltaTime);
        if (Input.GetKey(KeyCode.RightArrow))
            transform.Translate(Vector3.right * scrollSpeed * Time.deltaTime);
    }

    public void MoveTo(Vector3 point)
    {
        transform.position = new Vector3(point.x, transform.position.y, transform.position.z);
    }

    public void MoveToCenter()
    {
        // centerX is a world x; the zero y and z given here are ignored, because MoveTo keeps the
        // camera's own y and z.
        MoveTo(new Vector3(centerX, 0, 0));
    }

    public void LockMove()
    {
        locked = true;
    }

    public void UnlockMove()
    {
        locked = false;
    }
}
