/*
 * In Awake, letterboxes or pillarboxes the main camera so a 720 by 1280 target, swapped when not
 * portrait, keeps its shape. The scale it computes goes into the static resolutionScale, which
 * stays -1 if there is no main camera.
 */
using UnityEngine;

namespace Jallavik.Utils{
	public class AspectManager : MonoBehaviour {
		private int fixHeight = 1280;
		private int fixWidth = 720;
		[Header("縦画面ならtrue")]
		public bool portrait = true;
		
		void Awake () {
			int width = portrait ? fixWidth : fixHeight;
			int height = portrait ? fixHeight : fixWidth;
			
			if( CameraController.MainCamera != null )
			{
				Rect camRect = calc_aspect(width, height, out resolutionScale);
				CameraController.MainCamera.rect = camRect;
			}
		}
		void Update () {
		}
		
		public static float resolutionScale = -1;
		
		private Rect calc_aspect(float width, float height, out float res_scale)
		{
			float targetAspect = width / height;
			float currentAspect = (float)Screen.width / (float)Screen.height;
			
			float aspect  = currentAspect / targetAspect;
			
			Rect rect = new Rect(0, 0, 1f, 1f);
			
			// A screen narrower than the target keeps full width and a centred height. For
			// example, 1080x2400 against 720x1280 gives 0.45 / 0.5625 = 0.8, so y is 0.1 and
			// height 0.8.
			if (1f > aspect) {
				rect.x = 0f;
				rect.width = 1f;
				rect.y = (1f - aspect) / 2f;
				rect.height = aspect;
				res_scale = Screen.width / width;
			} else {
				// A wider screen inverts the ratio so the width takes the fraction and the bars go
				// left and right.
				aspect = 1f / aspect;
				rect.x = (1f - aspect) / 2f;
				rect.width = aspect;
				rect.y = 0f;
				rect.height = 1f;
				res_scale = Screen.height / height;
			}
			return rect;
		}
	}
}
