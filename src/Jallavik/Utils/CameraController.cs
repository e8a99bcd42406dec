using UnityEngine;

namespace Jallavik.Utils
{
	/// <summary>
	/// Controller about 2D MainCameraの制御を担当 
	/// </summary>
	public class CameraController :Jallavik.Utils.SingletonMonoBehaviour<CameraController>
	{
		/// <summary>
		/// Camera.main is looked up on every access and is null when no enabled camera is tagged
		/// MainCamera.
		/// </summary>
		public static Camera MainCamera{ get { return Camera.main; } }
	}
}
