/*
 * Fetches text from one of two fixed URLs in a coroutine on the singleton instance and passes it
 * to a callback. GetData requests the master JSON, and GetInitialData requests the version JSON.
 * Each request sends Accept-Language ja and gives up after 30 seconds. On timeout or error, the
 * callback receives an empty string instead of the text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Jallavik.Data;

namespace Jallavik.Utils{
	/// <summary>
	/// マスタから初期データを取ってくる。
	/// </summary>
	public class DataGetterFromMaster : SingletonMonoBehaviour<DataGetterFromMaster> {

		private static readonly string URL = @"http://data.example/json/game-master.json";
		private static readonly string VERSION_URL = @"http://data.example/json/game-version.json";

		public static void GetData(System.Action<string> callback){
			Instance.GetDataString(URL, callback);
		}
		
		public static void GetInitialData(System.Action<string> callback){
			Instance.GetDataString(VERSION_URL, callback);
		}
		
		private void GetDataString(string url, System.Action<string> callback){
			StartCoroutine(Get(new RequestData(url, callback)));
		}

		private class RequestData {
			public string url;
			public System.Action<string> callback;
			
			public RequestData(string url, System.Action<string> callback){
				this.url = url;
				this.callback = callback;
			}
		}

		private IEnumerator Get(RequestData requestData){
			Dictionary<string, string> header = new Dictionary<string, string>();
			header.Add("Accept-Language","ja");

			using( WWW www = new WWW(requestData.url, null, header) ){
				float startTime = Time.realtimeSinceStartup;
				//30秒たったら、取得をきりあげる
				while (!www.isDone && Time.realtimeSinceStartup - startTime < 30) {
					yield return null;
				}
				
				if(www.isDone && www != null && www.error == null && www.text != null ){
					requestData.callback ( www.text );
				}else{
					// An empty string is how callers can tell that the fetch failed.
					requestData.callback ( string.Empty );
				}
			}
		}
	}
}
