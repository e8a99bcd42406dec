/*
 * Keeps a local "count,date" string per food id in PlayerPrefs, encrypted, with an encrypted
 * count, under keys built through ModelUtility.EncryptKey. SetData seeds a zero record for each
 * food in FoodModel that has none yet. IncOneData later bumps a record's count and stamps the date
 * on the first bump, and GetOneData splits a record back into a LocalFoodData. GetAllLocalFoodData
 * walks ids upward from 1 like the other models.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jallavik.Data
{
	public class LocalFoodModel
	{
		private const string LOCAL_FOOD_DATA_KEY = "LOCAL_FOOD_DATA_KEY_";
		private const string LOCAL_FOOD_DATA_COUNT_KEY = "LOCAL_FOOD_DATA_COUNT_KEY_";
		
		static private LocalFoodModel mInstance = null;
		private LocalFoodModel ()
		{
		}
		
		/**
		 * Singleton
		 **/
		public static LocalFoodModel Instance {
			get {
				if (mInstance == null) {
					mInstance = new LocalFoodModel ();
				}
				return mInstance;
			}
		}
		
		/**
		 * 1レコード分のデータを登録
		 */
		private static void SetOneData2PlayerPrefs (int id, string dataStr)
		{
			string key = GetOneDataKey (id);
			// 暗号化
			string value = ModelUtility.EncryptValue (dataStr);
			
			PlayerPrefs.SetString (key, value);
		}
		
		/**
		 * レコード件数を登録
		 */
		private static void SetDataCount2PlayerPrefs (int dataCount)
		{
			string key = GetDataCountKey ();
			// Stored as plain digits, not JSON, which int.Parse still reads.
			string str = Convert.ToString (dataCount);
			string value = ModelUtility.EncryptValue (str);		
			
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
			return ModelUtility.EncryptKey (LOCAL_FOOD_DATA_KEY + Convert.ToString (id));
		}
		
		/**
		 * レコード件数のキー取得
		 */
		private static string GetDataCountKey ()
		{
			return ModelUtility.EncryptKey (LOCAL_FOOD_DATA_COUNT_KEY);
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
		 * ローカルデータの登録
		 */
		public static void SetData()
		{
			int foodCount = 0;

			// foodテーブルを取得
			List<FoodData> foodDataList = FoodModel.GetAllFoodData ();

			// Existing records keep their counts; only ids with no record get "0,----/--/--", and
			// the stored count becomes the number of foods.
			foreach (FoodData foodData in foodDataList ) {
				foodCount++;

				// データを登録
				if (!IsExist (foodData.Id)) {
					SetOneData2PlayerPrefs (foodData.Id, "0,----/--/--");
				}
			}
			
			// カウントを登録
			SetDataCount2PlayerPrefs (foodCount);
		}

		/**
		 * 食べ物1レコード取得
		 */
		public static LocalFoodData GetOneData (int id)
		{
			LocalFoodData retData = new LocalFoodData ();

			Debug.Log ("localFood data : id = " + id);
			retData.Id = id;

			string str = GetPlayerPrefsValue (id);
			// Expects at least one comma: a value without one makes splited[1] throw
			// IndexOutOfRangeException, and a non-numeric first part makes Convert.ToInt32 throw.
			string[] splited = str.Split (',');

			retData.Count = Convert.ToInt32 (splited [0]);
			retData.Date = splited [1];

			Debug.Log ("localFoodData : " + retData);

			return retData;
		}
		
		/**
		 * 登録されているレコード件数取得
		 */
		public static int GetDataCount ()
		{
			return GetPlayerPrefsDataCount ();
		}

		public static List<LocalFoodData> GetAllLocalFoodData()
		{
			List<LocalFoodData> list = new List<LocalFoodData>();
			
			int count = GetDataCount ();
			int id = 1;
			for (int i = 0; i < count; i++) {
				// Skips ids with no record, up to 10000, and reads as many records as the stored
				// count.
				while (!IsExist (id) && id < 10000) {
					id++;
				}
				
				LocalFoodData localFoodData = GetOneData (id);
				list.Add (localFoodData);
				
				id++;
			}

			return list;
		}

		/**
		 * 新データを上書き
		 */
		public static void SetOneData( int id, string data )
		{
			// Writes the string as given; GetOneData can only read it back when it has the
			// count,date form.
			SetOneData2PlayerPrefs (id, data);
		}

		/**
		 * localデータを1増やす
		 */
		public static void IncOneData( int id )
		{
			var localFoodData = GetOneData (id);
			int count = localFoodData.Count;
			string date = localFoodData.Date;

			// The date is set on the first increment only: "0,----/--/--" becomes "1," plus
			// today's date, and later calls keep that date while the count grows.
			if (count == 0) {
				// The date is written as yyyy/MM/dd in the device's local time, with slashes in any
				// culture.
				date = DateTime.Today.ToString ("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
			}

			string dataStr = (count + 1) + "," + date;

			SetOneData2PlayerPrefs (id, dataStr);
		}
	}
}
