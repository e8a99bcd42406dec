/*
 * A static facade over the Lobi recording bridge that reports capture state, sets up and starts
 * recording, and opens the post and play screens. StartRecoding sets the audio options first and
 * starts capture last. SetCallbackOnLobiPost registers a one-shot listener, which reports whether
 * the dismissal message holds a value of 1.
 */
using UnityEngine;

using Kayac.Lobi.SDK;
using System.Collections.Generic;
using Jallavik.Data;
using Json = LobiMiniJSON.Json;

namespace Jallavik.Lobi
{
	public static class RecWrapper
	{
		const string CATEGORY = "test";

		public static bool IsSupported()
		{
			// The bridge is queried twice, once for the log and once for the return value.
			Debug.Log("is supported : " + LobiRecBridge.IsSupported());
			return LobiRecBridge.IsSupported();
		}

		public static bool IsRecoding()
		{
			return LobiRecBridge.IsCapturing();
		}

		public static bool HasMovie()
		{
			return LobiRecBridge.HasMovie();
		}

		public static void DeleteMovie()
		{

		}

		public static void StartRecoding(bool isMicActive)
		{
			if (isMicActive)
			{
				LobiRecBridge.SetMicEnable(true);
				LobiRecBridge.SetMicVolume(1.0f);
				// With the mic on, game sound is lowered to the master-data value, 0.5 by default,
				// so voice stays audible. With the mic off, game sound plays at full volume.
				float gameSoundVol = DataController.GetPropertyFromMasterData<float>("RecWrapper", "GameSoundVolume", 0.5f);
				LobiRecBridge.SetGameSoundVolume(gameSoundVol);
			}
			else
			{
				LobiRecBridge.SetMicEnable(false);
				LobiRecBridge.SetGameSoundVolume(1f);
			}


			// Sticky recording and one capture every 3 frames are set before StartCapturing.
			LobiRecBridge.SetStickyRecording(true);
			LobiRecBridge.SetCapturePerFrame(3);
			LobiRecBridge.StartCapturing();
		}

		public static void StopRecoding()
		{
			LobiRecBridge.StopCapturing();
		}

		public static void PresentLobiPost(string title, string description, int score)
		{
			LobiRecBridge.PresentLobiPost(title, description, score, CATEGORY);
		}

		public static void SetCallbackOnLobiPost(System.Action<bool> callback)
		{
			var cl = LobiRecPostCallbackListener.CreateCallbackListener(callback);
			LobiRecBridge.RegisterDismissingPostVideoViewNotification(cl.gameObject.name, cl.CallbackMethodName);
		}

		public static void PresentLobiPlay()
		{
			LobiRecBridge.PresentLobiPlay();
		}

		public static void PresentLobiPlay(string userExid, bool letsplay, string metaJson)
		{
			LobiRecBridge.PresentLobiPlay( userExid, CATEGORY, letsplay, metaJson );
		}
	}

	public class LobiRecPostCallbackListener : MonoBehaviour
	{
		System.Action<bool>		_callback;
		public static LobiRecPostCallbackListener CreateCallbackListener(System.Action<bool> callback)
		{
			// Every listener gets the same fixed name, so two listeners alive at once cannot be
			// told apart by name.
			var go = new GameObject("LobiRecPostCallbackListener");

			var ret = go.AddComponent<LobiRecPostCallbackListener>();
			ret._callback = callback;

			return ret;
		}

		public string CallbackMethodName
		{ 
			get 
			{
				return "DismissingPostVideoViewCallback";
			}
		}

		void DismissingPostVideoViewCallback(string message)
		{
			Debug.Log(message);

			bool ret = false;

			var resultDic = Json.Deserialize( message ) as Dictionary<string, object>; 
			// The result is true if any value in the message converts to 1. Each value must
			// convert to an int, or Convert throws.
			foreach( var pair in resultDic )
			{
				var resultCode = System.Convert.ToInt32(pair.Value);
				if( resultCode == 1 ) 
				{
					ret = true;
					break; 
				};
			}

			// The callback is called without a null check, so SetCallbackOnLobiPost needs a
			// non-null callback.
			_callback( ret );

			Destroy(gameObject);
		}
	}
}
