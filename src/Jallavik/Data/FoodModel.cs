/*
 * Stores the server's food list in PlayerPrefs as one encrypted JSON record per id plus an
 * encrypted record count, under keys passed through ModelUtility.EncryptKey. SetData fills the
 * store. GetAllFoodData reads it back by walking ids from 1 and taking as many existing records as
 * the stored count, and GetFoodIdxFromImagePath searches that list. Instance holds no state, since
 * every other member is static.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

namespace Jallavik.Data
{
	public class FoodModel
	{
		private const string FOOD_DATA_KEY = "FOOD_DATA_KEY_";
		private const string FOOD_DATA_COUNT_KEY = "FOOD_DATA_COUNT_KEY_";

		static private FoodModel mInstance = null;
		private FoodModel ()
		{
		}

		/**
		 * Singleton
		 **/
		public static FoodModel Instance {
			get {
				if (mInstance == null) {
					mInstance = new FoodModel ();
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
			// The count is JSON-serialized, so 3 becomes "3", which int.Parse reads back in
			// GetPlayerPrefsDataCount.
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
			return ModelUtility.EncryptKey (FOOD_DATA_KEY + Convert.ToString (id));
		}

		/**
		 * レコード件数のキー取得
		 */
		private static string GetDataCountKey ()
		{
			return ModelUtility.EncryptKey (FOOD_DATA_COUNT_KEY);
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
		 * サーバから受け取った食べ物リストの登録
		 */
		public static void SetData (Dictionary<string, object> jsonDictionary)
		{
			// Replaces the stored records with the ids received and resets the count to that
			// list's size. Records of ids missing from the list go, so the id scan skips them.
			int foodCount = 0;
			// Clears ids 1 through 10000, the same range GetAllFoodData scans; a record with a
			// higher id is neither cleared nor read.
			for (int oldId = 1; oldId <= 10000; oldId++) {
				PlayerPrefs.DeleteKey (GetOneDataKey (oldId));
			}

			foreach (object food in jsonDictionary["food"] as List<object>) {
				Dictionary<string, object> dic = food as Dictionary<string, object>;
				
				int id = Convert.ToInt32 (dic ["id"]);
				
				// データ登録
				SetOneData2PlayerPrefs (id, dic);

				// Counts list entries, not distinct ids: a repeated id overwrites its record but
				// still adds to the count.
				foodCount++;
			}

			// カウントを登録
			SetDataCount2PlayerPrefs (foodCount);
		}

		/**
		 * 食べ物1レコード取得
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

		public static List<FoodData> GetAllFoodData()
		{
			List<FoodData> list = new List<FoodData>();

			int count = GetDataCount ();
			int id = 1;
			for (int i = 0; i < count; i++) {
				// Skips ids with no record, stopping at 10000. Example with records 2 and 5 and a
				// count of 2: the first pass moves id from 1 to 2, reads it and goes to 3; the
				// second skips 3 and 4 and reads 5.
				while (!IsExist (id) && id < 10000) {
					id++;
				}

				FoodData foodData = FoodData.Create (id);
				list.Add (foodData);

				id++;
			}

			return list;
		}

		/**
		 * imagePath から foodのIdを取得
		 */
		public static int GetFoodIdxFromImagePath( string imagePath )
		{
			List<FoodData> list = GetAllFoodData ();
			foreach (FoodData foodData in list) {
				// Exact, case-sensitive match; the first hit in ascending id order wins, and -1
				// means no record matched.
				if (foodData.FilePath.Equals( imagePath )) {
					return foodData.Id;
				}
			}

			return -1;
		}
	}
}
