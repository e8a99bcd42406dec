/*
 * Stores each user title from master data as encrypted JSON in PlayerPrefs under a key built from
 * its id, together with the number of titles. GetAllUserTitleData rebuilds the titles in ascending
 * id order. The level queries walk that list, comparing a score with each title's Point, so they
 * rely on Point rising with id.
 */
namespace Jallavik.Data{
	using System.Collections.Generic;
	using UnityEngine;
	using MiniJSON;
	using System.Linq;

	/// <summary>
	/// UserTitleモデル
	/// </summary>
	public class UserTitleModel
	{
		private const string USER_TITLE_DATA_KEY = "USER_TITLE_DATA_KEY_";
		private const string USER_TITLE_DATA_COUNT_KEY = "USER_TITLE_DATA_COUNT_KEY_";


		static UserTitleModel mInstance;

		// コンストラクタ
		private UserTitleModel(){}
		// インスタンスを取得
		public static UserTitleModel Instance{
			get{
				if (mInstance == null) {
					mInstance = new UserTitleModel();
				}
				return mInstance;
			}
		}



		private static void SetOneData2PlayerPrefs(int id, object data){
			string key = GetOneDataKey(id);
			string json = Json.Serialize (data);
			string v = ModelUtility.EncryptValue (json);
			PlayerPrefs.SetString (key, v);
		}

		private static void SetDataCount2PlayerPrefs(int dataCount){
			string key = GetDataCountKey ();
			// Json.Serialize of an int gives its digits (5 becomes "5"), which int.Parse reads
			// back.
			string count = Json.Serialize (dataCount);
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
			return ModelUtility.EncryptKey (USER_TITLE_DATA_KEY + System.Convert.ToString (id));
		}
		private static string GetDataCountKey(){
			return ModelUtility.EncryptKey(USER_TITLE_DATA_COUNT_KEY);
		}
		public static bool IsExist(int id){
			string key = GetOneDataKey (id);
			return PlayerPrefs.HasKey (key);
		}

		/// <summary>
		/// サーバから受け取ったjsonからUserTitleデータを作成
		/// </summary>
		public static void SetData(Dictionary<string, object> jsonDictionary)
		{
            int count = 0;
            // Records of ids missing from this list go, so the id scan skips them.
            for (int oldId = 1; oldId <= 10000; oldId++)
            {
                // This runs 10000 deletions on every load, whatever the size of the list.
                PlayerPrefs.DeleteKey(GetOneDataKey(oldId));
            }
            foreach (var data in jsonDictionary["user-title"] as List<object>)
            {
                var jsonData = data as Dictionary<string, object>;
                var id = System.Convert.ToInt32(jsonData["id"]);
                // Each record is the whole JSON object, which UserTitleData.Create reads back.
                SetOneData2PlayerPrefs(id, jsonData);
                count++;
            }
            SetDataCount2PlayerPrefs (count);
		}

		/// <summary>
		/// IDを元に値を取得
		/// </summary>
		public static string GetOneData(int id)
		{
			return GetPlayerPrefsValue (id);
		}

		/// <summary>
		/// データ数を取得
		/// </summary>
		public static int GetDataCount()
		{
			return GetPlayerPrefsDataCount();
		}

		/// <summary>
		/// UserTitleのデータを全て取得
		/// </summary>
		public static List<UserTitleData> GetAllUserTitleData()
		{
			List<UserTitleData> userTitleData = new List<UserTitleData>();
			int count = GetDataCount ();
			int key = 1;
			for (int i = 0; i < count; i++) {
				// Ids are scanned upward from 1, stepping over gaps, so the list is sorted by id
				// rather than by the order of the master data.
				while (!IsExist (key) && key < 10000) {
					key++;
				}

				UserTitleData data = UserTitleData.Create (key);
				userTitleData.Add (data);
				key++;
			}
			return userTitleData;
		}

		/// <summary>
		/// 合計スコアから現在のユーザーレベルを取得
		/// </summary>
		public static UserTitleData GetCurrentLevelData(int score)
		{
			UserTitleData currentData = null; 
			List<UserTitleData> allData = GetAllUserTitleData ();
			foreach (UserTitleData data in allData) {
				// With Points 0, 100 and 300, a score of 150 stops at the 300 title and returns
				// the 100 title. A score below the first Point returns null.
				if (score < data.Point) {
					break;
				}
				currentData = data;
			}
			return currentData;
		}

		/// <summary>
		/// 合計スコアから次のユーザーレベルを取得
		/// </summary>
		public static UserTitleData GetNextLevelData(int currentScore)
		{
			UserTitleData nextLevelData = null; 
			List<UserTitleData> allData = GetAllUserTitleData ();
			foreach (UserTitleData data in allData) {
				// Returns the first title whose Point exceeds the score: 150 gives the 300 title,
				// and a score of 300 or more gives null.
				if (currentScore < data.Point) {
					nextLevelData = data;
					break;
				}
			}
			return nextLevelData;
		}


		/// <summary>
		/// 最高のユーザーレベルを取得
		/// </summary>
		public static UserTitleData GetMaxLevelData()
		{
			List<UserTitleData> allData = GetAllUserTitleData ();
			// Returns the title with the highest id. If no titles are stored, Last throws
			// InvalidOperationException.
			return allData.Last<UserTitleData>();
		}
	}
}
