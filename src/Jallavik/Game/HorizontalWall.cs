/*
 * Fits a wall sprite to the camera. It shrinks the height by 0.8 times the share of the screen
 * above the viewport's lower edge (rect.y 0.1 gives 0.72), then sets the centre half its new
 * height below the top of the orthographic view.
 */
using UnityEngine;
using Jallavik.Utils;

namespace Jallavik.Game
{
	public class HorizontalWall : BaseMonoBehaviour
	{
		void Start ()
		{
			Vector3 scale = this.transform.localScale;
			scale.y *= 0.8f * (1f - CameraController.MainCamera.rect.y);
			this.transform.localScale = scale;
			this.transform.localPosition = new Vector3 (
                this.transform.localPosition.x,
				CameraController.MainCamera.orthographicSize - 0.5f *
                this.GetComponent<SpriteRenderer>().bounds.size.y,
                this.transform.localPosition.z);
		}
	}
}
