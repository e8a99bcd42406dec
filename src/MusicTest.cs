using UnityEngine;

using Jallavik.Sound;
using Jallavik.Utils;

public class MusicTest : MonoBehaviour
{
	/// <summary>
	/// This is the target volume the O key passes to BGMFadeIn, along with bgmConst_ as the track.
	/// </summary>
	public float fadeInTargetVolume_ = 1.0f;

	public BGMManager.BgmConst bgmConst_ = BGMManager.BgmConst.Title;

	void Update () 
	{
		if (Input.GetKey (KeyCode.Q)) {
			Debug.Log ("CommonButton");

			SoundManager.Instance.PlaySE (SEManager.SeConst.CommonButton);
		}
		if (Input.GetKey (KeyCode.W)) {
			Debug.Log ("Failed");

			SoundManager.Instance.PlaySE (SEManager.SeConst.Failed);
		}
		if (Input.GetKey (KeyCode.E)) {
			Debug.Log ("LevelUp");

			SoundManager.Instance.PlaySE (SEManager.SeConst.LevelUp);
		}	
		if (Input.GetKey (KeyCode.R)) {
			Debug.Log ("Success");

			SoundManager.Instance.PlaySE (SEManager.SeConst.Success);
		}
		if (Input.GetKey (KeyCode.T)) {
			Debug.Log ("Success");

			SoundManager.Instance.PlaySE (SEManager.SeConst.Success);
		}
		if (Input.GetKey (KeyCode.Y)) {
			Debug.Log ("Title");

			SoundManager.Instance.PlayBGM (BGMManager.BgmConst.Title);
		}	
		if (Input.GetKey (KeyCode.U)) {
			Debug.Log ("Success");

			SoundManager.Instance.PlayBGM (BGMManager.BgmConst.Game);
		}	

		if (Input.GetKey (KeyCode.I)) {
			Debug.Log ("FadeOut");
			SoundManager.Instance.BGMFadeOut (BGMManager.BgmConst.Game);
		}	

		if (Input.GetKey (KeyCode.O)) {
			Debug.Log ("FadeIn");
			SoundManager.Instance.BGMFadeIn (bgmConst_, fadeInTargetVolume_);
		}	


	}
}
