/*
 * Shows the title recording button only when the device supports recording. It picks one of three
 * state images from TitleRoot's mic and wipe flags.
 */
using UnityEngine;

using Jallavik.Utils;
using Jallavik.Lobi;

namespace Jallavik.Title
{
	public class TitleRecButton : BaseMonoBehaviour
	{
		[SerializeField] GameObject CameraAndMicImage_;
		[SerializeField] GameObject MicOnlyImage_;
		[SerializeField] GameObject RecOffImage_;

		void Awake()
		{
			if(RecWrapper.IsSupported()){
				gameObject.SetActive(true);
			}else{
				gameObject.SetActive(false);
			}
			// With the mic off, the image is RecOff whatever the wipe flag says; the wipe flag
			// only chooses between the two mic modes.
			if (TitleRoot.IsMicActive) 
			{
				if (TitleRoot.IsWipeActive)
				{
					SetRecImage(RecMode.CameraAndMic);
				}
				else
				{
					SetRecImage(RecMode.MicOnly);
				}
			}
			else
			{
				SetRecImage(RecMode.RecOff);
			}
		}

		public void SetRecImage( RecMode mode )
		{
			// Each mode activates exactly one of the three images and hides the other two.
			switch(mode)
			{
			case RecMode.CameraAndMic:
				CameraAndMicImage_.gameObject.SetActive(true);
				MicOnlyImage_.gameObject.SetActive(false);
				RecOffImage_.gameObject.SetActive(false);

				break;
			case RecMode.MicOnly:
				CameraAndMicImage_.gameObject.SetActive(false);
				MicOnlyImage_.gameObject.SetActive(true);
				RecOffImage_.gameObject.SetActive(false);
				break;
			case RecMode.RecOff:
				CameraAndMicImage_.gameObject.SetActive(false);
				MicOnlyImage_.gameObject.SetActive(false);
				RecOffImage_.gameObject.SetActive(true);
				break;
			}
		}

		public enum RecMode
		{
			CameraAndMic,
			MicOnly,
			RecOff,
		}
	}
}
