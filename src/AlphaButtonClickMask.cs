using UnityEngine;
using UnityEngine.UI;
 
/// <summary>
/// Lets UI raycasts through wherever the sprite's alpha is 0.1 or less, so only visible pixels take
/// clicks.
/// </summary>
public class AlphaButtonClickMask : MonoBehaviour, ICanvasRaycastFilter{
	
	protected Image _image;

	// Use this for initialization
	public void Start () {
		_image = GetComponent<Image>();
		
		Texture2D tex = _image.sprite.texture;
		bool texError = false;
		if(tex != null) {
			try {
			// GetPixels32 throws when the texture is not marked readable in its import settings,
			// so this call only checks access.
			tex.GetPixels32();
			}
			catch (UnityException e) {
			Debug.LogError(e.Message); 
			texError = true;
			}
		}
		else {
			texError = true;
		}
		
		   if(texError) {
			Debug.LogError("This script need an Image with a readbale Texture2D to work.");
		}
		
	}
	
	public bool IsRaycastLocationValid ( Vector2 sp, Camera eventCamera ){
		
		Vector2 point;
		
		//Firstly we need to find the local position on the image of the click
		RectTransformUtility.ScreenPointToLocalPointInRectangle(_image.rectTransform, sp, eventCamera, out point);
	 
		//Then we need to find were that position is on the actual Texture.
		//As you know textures go from point 0,0 to 1,1 and not with the pivot point 
		Vector2 pivot = _image.rectTransform.pivot;
		// The local point is measured from the pivot; adding the pivot gives 0..1. Example: pivot
		// 0.5, x of -50 in a 100-wide rect gives 0.
		Vector2 normalizePoint = new Vector2(pivot.x + (point.x / _image.rectTransform.rect.width), pivot.y + (point.y/ _image.rectTransform.rect.height));
		
		//Last we see witch pixel of the texture we hit
		Vector2 normalizeTexturePoint = new Vector2(_image.sprite.rect.x + (normalizePoint.x *_image.sprite.rect.width), _image.sprite.rect.y + (normalizePoint.y * _image.sprite.rect.height));
		
		// Divide by the full texture size, because the sprite may be one region of a larger atlas.
		normalizeTexturePoint.x = normalizeTexturePoint.x / _image.sprite.texture.width;
		normalizeTexturePoint.y = normalizeTexturePoint.y / _image.sprite.texture.height;
		
		//I use GetPixelBilinear and not GetPixel here to get a smooth point, but in most cases any function would work equelly good
		return (_image.sprite.texture.GetPixelBilinear(normalizeTexturePoint.x,normalizeTexturePoint.y).a > 0.1f);
	}

}
