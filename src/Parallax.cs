/*
 * Moves a sprite by the camera's movement times a coefficient for a parallax layer. It snaps the
 * sprite back under the camera once the camera has moved a full sprite width to the right of it.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
	[SerializeField] private float parallaxCoef = 1f;
	[SerializeField] private Transform cam;
	private Vector3 previousCamPosition;
	private float textureWidth;

	private void Start()
	{
		previousCamPosition = cam.transform.position;
		Sprite sprite = GetComponent<SpriteRenderer>().sprite;
		Texture2D texture = sprite.texture;
		// World width of the sprite: 1024 pixels at 100 pixels per unit with x scale 2 gives 20.48
		// units.
		textureWidth = texture.width / sprite.pixelsPerUnit * transform.localScale.x;
	}

	private void LateUpdate()
	{
		Vector3 deltaMovement = cam.position - previousCamPosition;
		// A coefficient of 1 moves the layer with the camera, 0 leaves it fixed, and values in
		// between make it lag behind.
		transform.position += deltaMovement * parallaxCoef;
		previousCamPosition = cam.position;
		if (cam.position.x - transform.position.x >= textureWidth)
        {
			// The two-argument Vector3 constructor sets z to 0.
			transform.position = new Vector3(cam.position.x, transform.position.y);
        }
	}
}
