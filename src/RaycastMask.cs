/*
 * Lets UI raycasts hit an Image only where its sprite pixel is non-transparent. The screen point
 * is mapped into the rect, converted to a texel inside the sprite's texture rect, and that pixel's
 * alpha decides. Sliced images keep border texels one-to-one and stretch the middle, while other
 * types scale across the whole rect.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(Image))]
public class RaycastMask : MonoBehaviour, ICanvasRaycastFilter {
	private Image _image;
	private Sprite _sprite;

	void Start() {
		_image = GetComponent<Image>();
	}

	public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) {
		_sprite = _image.sprite;
		RectTransform t = GetComponent<RectTransform>();
		Vector2 localPositionV;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(t, sp, eventCamera, out localPositionV);
		// Shifts the pivot-relative point so (0,0) is the rect's bottom-left corner; with pivot
		// 0.5 and width 100, x=-50 becomes 0.
		Vector2 localPosition = new Vector2(localPositionV.x + t.pivot.x * t.rect.width, localPositionV.y + t.pivot.y * t.rect.height);
		Rect uvRect = _sprite.textureRect;
		Rect rect = t.rect;

		int iX = 0;
		int iY = 0;
		switch (_image.type) {
		case Image.Type.Sliced:
			var border = _sprite.border;
			if (localPosition.x < border.x) {
				iX = Mathf.FloorToInt(uvRect.x + localPosition.x);
			} else if (localPosition.x > rect.width - border.z) {
				iX = Mathf.FloorToInt(uvRect.x + uvRect.width - (rect.width - localPosition.x));
			} else {
				// In the middle band, the stretched centre maps proportionally onto the sprite's
				// centre texels.
				iX = Mathf.FloorToInt(uvRect.x + border.x + ((localPosition.x - border.x) / (rect.width - border.x - border.z)) * (uvRect.width - border.x - border.z));
			}

			if (localPosition.y < border.y) {
				iY = Mathf.FloorToInt(uvRect.y + localPosition.y);
			} else if (localPosition.y > rect.height - border.w) {
				iY = Mathf.FloorToInt(uvRect.y + uvRect.height - (rect.height - localPosition.y));
			} else {
				iY = Mathf.FloorToInt(uvRect.y + border.y + ((localPosition.y - border.y) / (rect.height - border.y - border.w)) * (uvRect.height - border.y - border.w));
			}
			break;
		case Image.Type.Simple:
		default:
			iX = Mathf.FloorToInt(uvRect.x + uvRect.width * localPosition.x / rect.width);
			iY = Mathf.FloorToInt(uvRect.y + uvRect.height * localPosition.y / rect.height);
			break;
		}

		try {
			Color color = _sprite.texture.GetPixel(iX, iY);
			return color.a > 0;
		} catch (UnityException) {
			Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
			Destroy(this);
			return false;
		}
	}
}
