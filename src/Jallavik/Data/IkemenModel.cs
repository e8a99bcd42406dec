/*
 * Stores the server's ikemen list in PlayerPrefs as one encrypted JSON record per id plus an
 * encrypted count, under keys passed through ModelUtility.EncryptKey. SetData fills the store, and
 * GetAllIkemenData reads it back in ascending id order. GetIkemenDataFromHighScore picks one
 * record from that list by comparing its Point values to a score. Instance carries no state; all
 * other members are static.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

namespace Jallavik.Data
{
	public class IkemenModel
	{
		private const string IKEMEN_DATA_KEY = "IKEMEN_DATA_KEY_";
		private const string IKEMEN_DATA_COUNT_KEY = "IKEMEN_DATA_COUNT_KEY_";
		
		static private IkemenModel mInstance = null;
		private IkemenModel ()
		{
		}
		
		/**
		 * Singleton
		 **/
		public static IkemenModel Instance {
			get {
				if (mInstance == null) {
					mInstance = new IkemenModel ();
				}
				return mInstance;
			}
		}
		
		/**
		 * 1レコード分のデータを登録
		 */
		private static void SetOneData2PlayerPrefs (int id, object data)
		{
			string key = GetOneDataKey (id);
			// 文字列に変換し暗号化
			string jsonStr = Json.Serialize(data);
			string value = ModelUtility.EncryptValue (jsonStr);
			
			PlayerPrefs.SetString (key, value);
		}
		
		/**
		 * レコード件数を登録
		 */
		private static void SetDataCount2PlayerPrefs (int dataCount)
		{
			string key = GetDataCountKey ();
			string jsonStr = Json.Serialize(dataCount);
			string value = ModelUtility.EncryptValue (jsonStr);
			
			PlayerPrefs.SetString (key, value);
		}
		
		/**
		 * 1レコード分のデータを取得
		 */
		private static string GetPlayerPrefsValue (int id)
		{
			string key = GetOneDataKey (id);
			string encryptedValue = PlayerPrefs.GetString (key);
			
			return ModelUtility.DecryptValue (encryptedValue);
		}
		
		/**
		 * レコード件数を取得
		 */
		private static int GetPlayerPrefsDataCount ()
		{
			string key = GetDataCountKey ();
			
			string encryptedValue = PlayerPrefs.GetString (key);
			
			return int.Parse (ModelUtility.DecryptValue (encryptedValue));
		}
		
		/**
		 * 1レコード分のデータキー取得
		 */
		private static string GetOneDataKey (int id)
		{
			return ModelUtility.EncryptKey (IKEMEN_DATA_KEY + Convert.ToString (id));
		}
		
		/**
		 * レコード件数のキー取得
		 */
		private static string GetDataCountKey ()
		{
			return ModelUtility.EncryptKey (IKEMEN_DATA_COUNT_KEY);
		}
		
		/**
		 * データが存在するか
		 */
		public static bool IsExist (int id)
		{
			string key = GetOneDataKey (id);
			return PlayerPrefs.HasKey (key);
		}
		
		/**
		 * サーバから受け取ったイケメンリストの登録
		 */
		public static void SetData (Dictionary<string, object> jsonDictionary)
		{
			int ikemenCount = 0;
			
			// Replaces the stored records with the ids received and sets the count to this list's
			// length. Records of ids missing from the list go, so the id scan skips them.
			for (int oldId = 1; oldId <= 10000; oldId++) {
				PlayerPrefs.DeleteKey (GetOneDataKey (oldId));
			}
			foreach (object ikemen in jsonDictionary["ikemen"] as List<object>) {
				Dictionary<string, object> dic = ikemen as Dictionary<string, object>;
				
				int id = Convert.ToInt32 (dic ["id"]);
				
				// データ登録
				SetOneData2PlayerPrefs (id, dic);
				
				// A repeated id in the list overwrites one record yet is counted twice.
				ikemenCount++;
			}
			
			// カウントを登録
			SetDataCount2PlayerPrefs (ikemenCount);
		}
		
		/**
		 * イケメン1レコード取得
		 */
		public static string GetOneData (int id)
		{
			return GetPlayerPrefsValue (id);
		}
		
		/**
		 * 登録されているレコード件数取得
		 */
		public static int GetDataCount ()
		{
			return GetPlayerPrefsDataCount ();
		}
		
		public static List<IkemenData> GetAllIkemenData()
		{
			List<IkemenData> list = new List<IkemenData>();
			
			int count = GetDataCount ();
			int id = 1;
			for (int i = 0; i < count; i++) {
				// Moves past ids without a record, halting at 10000. With records 1 and 4 and a
				// count of 2, ids 1 and then 4 are read.
				while (!IsExist (id) && id < 10000) {
					id++;
				}
				
				IkemenData ikemenData = IkemenData.Create (id);
				list.Add (ikemenData);
				
				id++;
			}
			
			return list;
		}
		
		/**
		 * HighScoreから IkemenData を取得
		 */
		public static IkemenData GetIkemenDataFromHighScore( int highScore )
		{
			// Stays null when the list is empty.
			IkemenData retIData = null;
			
			List<IkemenData> list = GetAllIkemenData ();
			// Relies on ascending id order: returns the first record whose Point is above
			// highScore, or else the last record. With Points 100, 300 and 600, a score of 250
			// gives the 300 record, 300 gives the 600 record, and 700 also gives the 600 record.
			foreach (IkemenData iData in list) {
				retIData = iData;
				if (highScore < iData.Point) {
					break;
				}
			}
			
			return retIData;
		}

	}
}
