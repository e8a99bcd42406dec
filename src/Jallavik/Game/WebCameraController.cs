/*
 * Shows the device's front-facing camera inside a RawImage when the wipe option is on. Start hides
 * the parent object if the wipe is off and disables the RawImage if no front camera exists.
 * Otherwise it opens a WebCamTexture sized to this rect and rotates the image a quarter turn on
 * iOS and Android. Once playback works, Update assigns the texture every frame and recomputes a
 * square crop, and OnDestroy stops the camera.
 */
using UnityEngine;
using UnityEngine.UI;

using Jallavik.Lobi;
using Jallavik.Utils;

namespace Jallavik.Game
{
	public class WebCameraController : BaseMonoBehaviour
	{
		RectTransform canvas;

		WebCamTexture webcamTexture;

		int FPS = 30;

		public bool CanPlaying{ get; private set; }

		/// <summary>
		/// Reads the texture that Start creates only after CanPlaying turns true.
		/// </summary>
		public bool IsPlaying{ 
			get
			{
				return webcamTexture.isPlaying;
			}
		}

		void Start()
		{
			if (!GameRoot.IsWipeActive)
			{
				DeleteWipe();
				return;
			}

			WebCamDevice device = new WebCamDevice();
			// The first front-facing device wins; if none is found, CanPlaying stays false and the
			// default device is never used.
			foreach (var d in WebCamTexture.devices)
			{
				if (d.isFrontFacing)
				{
					device = d;
					CanPlaying = true;
					break;
				}
			}

			if (!CanPlaying)
			{
				GetComponent<RawImage>().enabled = false;
				return;
			}			

			canvas = GetComponent<RectTransform>();
			// The requested size is the rect's width and height truncated to whole pixels;
			// SetUIRect works from the texture's actual texel size instead.
			webcamTexture = new WebCamTexture( device.name, (int)canvas.rect.width, (int)canvas.rect.height, FPS);
			webcamTexture.Play();

			var currentAngle = transform.localRotation.eulerAngles;
			// The rotation is relative to the current one: -90 degrees about z on iOS and +90 on
			// Android, with no change on other platforms.
			if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				transform.localRotation = Quaternion.Euler( currentAngle.x, currentAngle.y, currentAngle.z - 90f );
			}
			if(Application.platform == RuntimePlatform.Android)
			{
				transform.localRotation = Quaternion.Euler( currentAngle.x, currentAngle.y, currentAngle.z + 90f );
			}
		}

		void SetUIRect()
		{
			Vector2 size = webcamTexture.texelSize;
			Debug.Log ("size : " + size);

			// Center-crops to a square: texel sizes are inverse pixel sizes, so for texel size 0.01
			// by 0.02 (100 by 50 pixels), max is 0.02, uv size is 0.5 by 1 at offset 0.25 by 0.
			float vMax = Mathf.Max(size.x, size.y);

			float uvX = size.x / vMax;
			float uvY = size.y / vMax;

			Vector2 uvSize = new Vector2( uvX, uvY );
			Vector2 uvPos = new Vector2( (1 - uvX ) / 2f, ( 1 - uvY ) / 2f );

			var rawImage = GetComponent<RawImage>();
			rawImage.uvRect = new Rect( uvPos, uvSize );
			Debug.Log(rawImage.uvRect);

		}

		void Update()
		{
			if (!CanPlaying) {
				return;
			}

			if (!RecWrapper.IsRecoding ()) {
				Debug.LogWarning ("録画できていません。");
			}

			// The texture and crop are reapplied every frame while the camera plays, and nothing
			// is applied before it starts.
			if (webcamTexture.isPlaying) {
				GetComponent<RawImage>().texture = webcamTexture;
				SetUIRect ();
			}
		}

		void DeleteWipe()
		{
			// This hides the whole parent object, not just this component's object.
			transform.parent.gameObject.SetActive( false );
		}
		void OnDestroy()
		{
			if (webcamTexture != null) {
				webcamTexture.Stop();
			}
			Debug.Log("webcamtexture stop");
		}
	}

}
