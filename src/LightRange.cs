/*
 * Maps a range value to the image: below 0.3 only the alpha fades, and above it the scale grows
 * from 1 to 12 times the default.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class LightRange : MonoBehaviour {

	const float FADE_RATIO = 0.3f;

	RawImage _image;
	Vector3 _defaultScale;
	float _maxScaleWeight = 12f;

	void Awake () {
		_image = GetComponent<RawImage> ();
		_defaultScale = transform.localScale;
	}

	public void SetRange (float val) {

		// For example, 0.15 gives alpha 0.5, and 0.65 gives full alpha with scale factor 0.5,
		// which is 6.5 times the default.
		if (val < FADE_RATIO) {
			Fade (val / FADE_RATIO);
		} else {
			Fade (1f);
			Scale ((val - FADE_RATIO) / (1f - FADE_RATIO));
		}

	}

	void Fade (float val) {
		Color c = _image.color;
		c.a = val;
		_image.color = c;
	}

	void Scale (float val) {
		transform.localScale = _defaultScale * val * (_maxScaleWeight - 1) + _defaultScale;
	}
}
