/*
 * In Awake, sets the main camera's orthographic size from the current screen width and height.
 */
using UnityEngine;

namespace Jallavik.Utils{
	public class AspectManager1: MonoBehaviour {
		void Awake(){
			CameraController.MainCamera.orthographicSize = 7.2f / Screen.width / 0.0020316944f * Screen.height /870f;
		}
	}
}
