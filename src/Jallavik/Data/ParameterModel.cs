/*
 * Stores named parameters in PlayerPrefs under the key class + "$" + property. Each one is kept
 * either as plain text under that key or encrypted under ModelUtility's form of the key. Master
 * data arrives through the dictionary overload, reads go through GetProperty, and IsExist reports
 * whether either form is present.
 */
namespace Jallavik.Data{
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// パラメータのモデル
	/// </summary>
	public static class ParameterModel
	{
		// マスターデータ用
		private const string KEY_CLASS = "class";
		private const string KEY_PROPERTY = "property";
		private const string KEY_VALUE = "value";

		// ローカルデータ用
		private const string SEPARATER_KEYS = "$";

		/// <summary>
		/// サーバから受け取ったjsonからパラメータ情報を作成
		/// </summary>
		/// <param name="jsonDictionary">Json dictionary.</param>
		public static void SetParameterData(Dictionary<string, object> jsonDictionary)
		{
			foreach (KeyValuePair<string, object > item in jsonDictionary)
			{
				// Only the "param" and "gimmick" arrays hold parameters; other top-level entries
				// belong to other models.
				if (!item.Key.Equals("param") && !item.Key.Equals("gimmick")) continue;

				List<object> param = item.Value as List<object>;
				foreach (object json in param)
				{
					Dictionary<string, object > jsonDic = json as Dictionary<string, object >;
					// Each entry is saved with the default isEncrypt of true, so master parameters
					// end up in encrypted form.
					SetParameterData((string)jsonDic[KEY_CLASS],(string)jsonDic[KEY_PROPERTY],(string)jsonDic[KEY_VALUE]);
				}
			}
		}

		/// <summary>
		/// Plain values live under the plain key, encrypted ones under the encrypted key; saving
		/// one way drops the other so that a read finds the latest.
		/// </summary>
		public static void SetParameterData(string clazz, string property, string value, bool isEncrypt = true){
			// For OptionData and BGMVolume, the key is "OptionData$BGMVolume".
			string key = clazz + SEPARATER_KEYS + property;

			PlayerPrefs.DeleteKey (isEncrypt ? key : ModelUtility.EncryptKey(key));
			if (!isEncrypt) {
				PlayerPrefs.SetString (key, value);
				return;
			}
			string v = ModelUtility.EncryptValue (value);
			PlayerPrefs.SetString (ModelUtility.EncryptKey(key), v);
		}


		public static R GetProperty<R>(string clazz, string property)
		{
			R result = default(R);

			string key = clazz + SEPARATER_KEYS + property;
			// The plain entry wins when it exists; otherwise the encrypted entry is read and
			// decrypted.
			string decryptedValue = PlayerPrefs.HasKey (key) ? PlayerPrefs.GetString (key)
				: ModelUtility.DecryptValue (PlayerPrefs.GetString (ModelUtility.EncryptKey(key)));
			if (decryptedValue != string.Empty) 
			{
				try {
					object castedData = default(R);
					// Only float, int, string and bool are converted, and any other type is logged
					// and returns default(R). A parse failure is caught and also returns
					// default(R), so "abc" read as int gives 0.
					if (typeof(R) == typeof(float))
					{
						castedData = float.Parse(decryptedValue);
					}
					else if (typeof(R) == typeof(int)){
						castedData = int.Parse(decryptedValue);
					}
					else if (typeof(R) == typeof(string)){
						castedData = decryptedValue;
					}
					else if (typeof(R) == typeof(bool)) {
						castedData = bool.Parse(decryptedValue);
					}
					else {
						Debug.LogError("data のキャストに失敗しました : " + decryptedValue);
					}
					result = (R)castedData;
				}catch ( System.Exception e ){
					Debug.Log(e.StackTrace);
				}
			}
			return result;
		}

		public static bool IsExist(string clazz, string property){
			
			string key = clazz + SEPARATER_KEYS + property;

			string k = ModelUtility.EncryptKey(key);
			// When neither form exists, this logs a warning and returns false.
			if (!PlayerPrefs.HasKey (k) && !PlayerPrefs.HasKey (key)) {
				Debug.LogWarning ("data 取得失敗 : class : " + clazz + ", property : " + property);
			}
			return PlayerPrefs.HasKey(k) || PlayerPrefs.HasKey (key);
		}
	}
}
