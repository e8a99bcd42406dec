/*
 * Fills one parameter record from a JSON object, matching each entry by key name and ignoring keys
 * it does not know.
 */
namespace Jallavik.Data{
	using UnityEngine;
	using MiniJSON;
	using System.Collections.Generic;
	using Jallavik.Utils;

	public class ParameterData{

		// jsonのキー
		private const string KEY_ID = "id";
		private const string KEY_CLASS = "class";
		private const string KEY_PROPERTY = "property";
		private const string KEY_VALUE = "value";

		public int Id { get; private set; }
		public string Class { get; private set; }
		public string Property { get; private set; }
		public string Value { get; set; }

		public override string ToString ()
		{
			return "id : " + this.Id
				+ ", Class : " + this.Class
				+ ", Property : " + this.Property
				+ ", Value : " + this.Value;
		}

		/// <summary>
		/// サーバから受け取ったjsonからID情報を作成
		/// </summary>
		/// <param name="json">Json.</param>
		public void SetData(Dictionary<string, object> json)
		{
			// A non-string value is logged and still passed on. For the id key, int.Parse then
			// throws, the catch logs again and Id keeps its previous value. For the other keys,
			// the property becomes null.
			foreach (KeyValuePair<string, object> item in json) {
				string key = item.Key;
				string value = item.Value as string;
				if (value == null) {ErrorLog(key, value);}
				try {
					if (key.Equals (KEY_ID)) { Id = int.Parse (value); }
					if (key.Equals (KEY_CLASS)) { Class = value; }
					if (key.Equals (KEY_PROPERTY)) { Property = value; }
					if (key.Equals (KEY_VALUE)) { Value = value; }
				}catch( System.Exception e ){
					ErrorLog (key, value, e);
				}
			}
		}

		/// <summary>
		/// Logs the key, the value's runtime type and the stack trace of the caught exception.
		/// </summary>
		private void ErrorLog( string key, object value, System.Exception e )
		{
			Debug.LogError("正しくパースできませんでした。  key: " + key + ", object : " + (value != null ? value.GetType().ToString() : "null") + ", e : " + e.StackTrace);
		}
		private void ErrorLog( string key, object value )
		{
			Debug.LogError("正しくパースできませんでした。  key: " + key + ", object : " + (value != null ? value.GetType().ToString() : "null"));
		}
	}
}
