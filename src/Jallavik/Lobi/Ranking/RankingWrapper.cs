/*
 * Wraps the Lobi ranking SDK, which answers by sending a message string to a named GameObject
 * method. Each request creates a fresh listener object with a unique name and passes its name and
 * handler method to the SDK. The handler parses the reply, calls the C# callback and destroys the
 * listener. The overload of CreateCallbackListener is chosen by the callback's type, and that
 * choice sets the handler method. SendScore and GetRanking do nothing when the user is not signed
 * in, and their callbacks never fire in that case.
 */
using System.Collections.Generic;
using UnityEngine;

using Kayac.Lobi.SDK;
using Json = LobiMiniJSON.Json;

namespace Jallavik.Lobi.Ranking
{
	public static class RankingWrapper
	{
		const string RANKING_ID = "test";

		/// <summary>
		/// If the user is already signed in, this returns without calling the callback. Otherwise
		/// it signs up with a fixed base name, and the raw reply goes to the callback.
		/// </summary>
		public static void TryCreateAccount(System.Action<string> callback = null)
		{
			if(LobiCoreBridge.IsSignedIn()){
				Debug.Log("already signed in lobi");
				return;
			}

			var callbackListener = LobiRankingCallbackListener.CreateCallbackListener(callback);

			LobiCoreAPIBridge.SignupWithBaseName(callbackListener.gameObject.name, callbackListener.MethodName, "HOTなイケ麺");
		}

		public static void SendScore(int score, System.Action<bool> callback = null)
		{
			if(!LobiCoreBridge.IsSignedIn())
			{
				return;
			}

			var callbackListener = LobiRankingCallbackListener.CreateCallbackListener(callback);
			// The int score is widened to long for the SDK call.
			Kayac.Lobi.SDK.LobiRankingAPIBridge.SendRanking(callbackListener.gameObject.name, callbackListener.MethodName, RANKING_ID, System.Convert.ToInt64(score));
		}

		public static void GetRanking(System.Action<Dictionary<LobiRankingCallbackListener.RankingCallbackType, int>> callback)
		{
			if(!LobiCoreBridge.IsSignedIn())
			{
				return;
			}

			var callbackListener = LobiRankingCallbackListener.CreateCallbackListener(callback);

			LobiRankingAPIBridge.GetRankingList( callbackListener.gameObject.name, callbackListener.MethodName, LobiRankingAPIBridge.RankingRange.All);
		}

		public static void GoRanking()
		{
			LobiRankingBridge.PresentRanking();
		}
	}

	public class LobiRankingCallbackListener : MonoBehaviour
	{
		const string CALLBACK_OBJECT_BASE_NAME = "LobiRankingCallbackListener";
		const string CALLBACK_METHOD_NAME_RAW = "ExecCallbackRaw";
		const string CALLBACK_METHOD_NAME = "ExecCallback";
		const string CALLBACK_METHOD_NAME_FOR_RANKING = "ExecCallback_Ranking";

		/// <summary>
		/// Each listener fills only the callback field that matches its MethodName, and the other
		/// fields stay null.
		/// </summary>
		System.Action<string> _callbackRaw;

		public static LobiRankingCallbackListener CreateCallbackListener(System.Action<string> callback)
		{
			var ret = CreateInstance(CALLBACK_METHOD_NAME_RAW);
			ret._callbackRaw = callback;
			return ret;
		}

		void ExecCallbackRaw(string message)
		{
			Debug.Log(message);

			if (_callbackRaw != null)
			{
				_callbackRaw(message);
			}

			// The listener destroys itself after one reply, so each request needs its own
			// listener.
			Destroy(gameObject);
		}

		System.Action<bool> _callback;

		public static LobiRankingCallbackListener CreateCallbackListener(System.Action<bool> callback)
		{
			var ret = CreateInstance(CALLBACK_METHOD_NAME);
			ret._callback = callback;
			return ret;
		}

		void ExecCallback(string message)
		{
			Debug.Log(message);

			//シンプルなコールバック用

			var resultDic = Json.Deserialize( message ) as Dictionary<string, object>; 
			// A status_code of 0 maps to true and any other value maps to false. A reply without
			// that key throws before the callback runs.
			var resultCode = resultDic ["status_code"];
			bool ret = System.Convert.ToInt32( resultCode ) == 0; 

			if (_callback != null)
			{
				_callback(ret);
			}

			Destroy(gameObject);
		}



		System.Action<Dictionary<RankingCallbackType, int>> _callbackForRanking;

		public static LobiRankingCallbackListener CreateCallbackListener(System.Action<Dictionary<RankingCallbackType, int>> callback)
		{
			var ret = CreateInstance(CALLBACK_METHOD_NAME_FOR_RANKING);
			ret._callbackForRanking = callback;
			return ret;
		}

		void ExecCallback_Ranking(string message)
		{
			//ランキング用

			var rankingAroundMyScore = MiniJSON.Json.Deserialize(message) as Dictionary<string, object>;
			var resultRanking = rankingAroundMyScore["result"] as Dictionary<string, object>;
			var rankingPageInformation = resultRanking["rankings"] as List<object>;
			var rankingMyAroundScore = rankingPageInformation[0] as Dictionary<string, object>;
			var rankingOrderInformation = rankingMyAroundScore["order"] as Dictionary<string, object>;

			var score = System.Convert.ToInt32( rankingOrderInformation ["score"] );
			var rank = System.Convert.ToInt32( rankingOrderInformation ["rank"] );			

			var ret = new Dictionary<RankingCallbackType, int>{
				{RankingCallbackType.Score, score },
				{RankingCallbackType.Rank, rank }
			};

			if (_callbackForRanking != null)
			{
				_callbackForRanking(ret);
			}

			Destroy(gameObject);
		}

		public enum RankingCallbackType{
			Score,
			Rank
		}

		public string MethodName { get; private set; }

		/// <summary>
		/// This static counter is shared by all listeners and never reset. The first object is
		/// named LobiRankingCallbackListener0 and the next LobiRankingCallbackListener1, so
		/// overlapping requests get distinct names for the SDK to address.
		/// </summary>
		static int Count = 0;

		static LobiRankingCallbackListener CreateInstance(string methodName)
		{
			var  go = new GameObject( CALLBACK_OBJECT_BASE_NAME + Count++ );
			// The object survives scene loads, so a reply that arrives after a scene change still
			// finds it.
			DontDestroyOnLoad(go);

			var ret = go.AddComponent<LobiRankingCallbackListener>();

			ret.MethodName = methodName;
			return ret;
		}
	}

}
