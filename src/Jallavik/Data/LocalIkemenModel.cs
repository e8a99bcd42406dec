/*
 * Keeps a per-player record for each Ikemen id in PlayerPrefs as the encrypted text "count,date",
 * under a key derived from the id. SetData seeds missing records from IkemenModel and stores how
 * many Ikemen entries there are. GetAllLocalIkemenData uses that number to walk the ids upward,
 * and IncGetCount rewrites a single record.
 */
namespace Jallavik.Data{
	using System.Collections.Generic;
	using UnityEngine;
	using MiniJSON;
	using System;

	/// <summary>
	/// LocalIkemenモデル
	/// </summary>
	public class LocalIkemenModel
	{
		private const string LOCAL_IKEMEN_DATA_KEY = "LOCAL_IKEMEN_DATA_KEY_";
		private const string LOCAL_IKEMEN_DATA_COUNT_KEY = "LOCAL_IKEMEN_DATA_COUNT_KEY_";


		static LocalIkemenModel mInstance;

		// コンストラクタ
		private LocalIkemenModel(){}
		// インスタンスを取得
		public static LocalIkemenModel Instance{
			get{
				if (mInstance == null) {
					mInstance = new LocalIkemenModel();
				}
				return mInstance;
			}
		}



		private static void SetOneData2PlayerPrefs(int id, string data){
			string key = GetOneDataKey(id);
			string v = ModelUtility.EncryptValue (data);
			PlayerPrefs.SetString (key, v);
		}

		private static void SetDataCount2PlayerPrefs(int dataCount){
			string key = GetDataCountKey ();
			string count = dataCount.ToString ();
			string v = ModelUtility.EncryptValue (count);
			PlayerPrefs.SetString (key, v);
		}
		private static string GetPlayerPrefsValue(int id){
			string key = GetOneDataKey (id);

			string v = PlayerPrefs.GetString (key);
			return ModelUtility.DecryptValue (v);
		}
		private static int GetPlayerPrefsDataCount(){
			string key = GetDataCountKey ();
			string v = PlayerPrefs.GetString (key);
			return int.Parse(ModelUtility.DecryptValue (v));
		}
		private static string GetOneDataKey(int id){
			return ModelUtility.EncryptKey (LOCAL_IKEMEN_DATA_KEY + Convert.ToString (id));
		}
		private static string GetDataCountKey(){
			return ModelUtility.EncryptKey(LOCAL_IKEMEN_DATA_COUNT_KEY);
		}
		public static bool IsExist(int id){
			string key = GetOneDataKey (id);
			return PlayerPrefs.HasKey (key);
		}

		/// <summary>
		/// Ikemenデータを元に、未登録のローカルデータを作成
		/// </summary>
		public static void SetData()
		{
			// The stored count is the number of Ikemen master entries, not the number of records
			// newly written here.
			int count = 0;
			List<IkemenData> ikemenDataList = IkemenModel.GetAllIkemenData();

			foreach (IkemenData data in ikemenDataList) {
				count++;

				// Existing records are kept, so hit counts and dates survive each master download.
				if (!IsExist (data.Id)) {
					SetOneData2PlayerPrefs (data.Id, "0,----/--/--");
				}
			}
			SetDataCount2PlayerPrefs (count);
		}

		/// <summary>
		/// IDを元に値を取得
		/// </summary>
		public static LocalIkemenData GetOneData(int id)
		{
			LocalIkemenData localIkemenData = new LocalIkemenData ();
			localIkemenData.Id = id;
			string value = GetPlayerPrefsValue (id);
			// values[0] is the hit count and values[1] is the date text, in the format that
			// SetData and IncGetCount write.
			string[] values = value.Split (',');

			localIkemenData.GetCount = Convert.ToInt32(values [0]);
			localIkemenData.Date = values [1];
			return localIkemenData;
		}


		/// <summary>
		/// データ数を取得
		/// </summary>
		public static int GetDataCount()
		{
			return GetPlayerPrefsDataCount();
		}

		/// <summary>
		/// LocalIkemenのデータを全て取得
		/// </summary>
		public static List<LocalIkemenData> GetAllLocalIkemenData()
		{
			List<LocalIkemenData> localIkemenDataList = new List<LocalIkemenData>();
			int count = GetDataCount ();
			// Ids are scanned from 1 upward, skipping gaps. With records for ids 1, 3 and 4 and a
			// count of 3, the loop reads 1, steps past 2 to read 3, then reads 4.
			int key = 1;
			for (int i = 0; i < count; i++) {
				while (!IsExist (key) && key < 10000) {
					key++;
				}
				LocalIkemenData localIkemenData = GetOneData (key);
				localIkemenDataList.Add (localIkemenData);
				key++;
			}
			return localIkemenDataList;
		}


		public static void IncGetCount(int id)
		{
			LocalIkemenData localIkemenData = GetOneData (id);
			int getCount = localIkemenData.GetCount;
			string date = localIkemenData.Date;
			// Only the first hit stamps a date, which is today in yyyy/MM/dd with the invariant
			// culture. "0,----/--/--" becomes "1," plus that date; later hits keep the date, so
			// "1,<date>" becomes "2,<date>".
			if (getCount == 0) {
				date = DateTime.Today.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
			}

			string data = (getCount + 1).ToString () + "," + date;
			SetOneData2PlayerPrefs (id, data);
		}
	}

}
