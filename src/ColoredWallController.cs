/*
 * Holds a wall's ColorEnum value and turns it into a display Color. The component starts disabled
 * and switches on once its renderer first becomes visible to a camera.
 */
using UnityEngine;

public class ColoredWallController : MonoBehaviour
{

	public ColorEnum color;

	private void Awake ()
	{
		// OnBecameVisible is what turns it back on, so the component needs a renderer on this
		// object to be enabled at all.
		enabled = false;
	}

	private void OnBecameVisible ()
	{
		enabled = true;
	}

	/// <summary>
	/// NONE, any unlisted value and a failed parse all give white; each listed colour is parsed
	/// from its HTML hex string on every call.
	/// </summary>
	public Color GetColor ()
	{
		Color correctCol;
		switch (color)
		{
			case ColorEnum.NONE:
				return Color.white;
			case ColorEnum.RED:
				if (ColorUtility.TryParseHtmlString("#BE2D27", out correctCol)) {
				 	return correctCol;
				}
				return Color.white;
			case ColorEnum.GREEN:
				if (ColorUtility.TryParseHtmlString("#5DA03F", out correctCol)) {
				 	return correctCol;
				}
				return Color.white;
			case ColorEnum.BLUE:
				if (ColorUtility.TryParseHtmlString("#296FFF", out correctCol)) {
				 	return correctCol;
				}
				return Color.white;
			default:
				return Color.white;
		}
	}
}
