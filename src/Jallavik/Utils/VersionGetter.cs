/*
 * Decides whether local data needs refreshing by comparing the locally stored version with the
 * running app's version, and converts dotted versions to integers. The check also reads a version
 * list from parsed JSON, where the entry matching the app version can force a refresh.
 */
using System;
using System.Collections.Generic;
using Jallavik.Data;
using UnityEngine;

namespace Jallavik.Utils {
	class VersionGetter {
		public VersionGetter() {
		}
		public static string GetAppVersion() {
			string version = "1.0.0";
			// The default is replaced by the Android lookup's result.
			version = AndroidVersionCheck.GetAppVersionName_Android();
			return version;
		}

		public static bool CheckVersionAndMasterDataFlag(Dictionary<string, object> jsonDictionary) {
			string bundleVersion = OptionData.GetAppVersionFromLocalData();
			Debug.Log("local data version : " + bundleVersion);
			string appVersion = GetAppVersion();
			Debug.Log("app version : " + appVersion);
			bool force_update_flag = false;

			// Expects a list under "version" whose entries have "version" and "force_update_flag"
			// keys; only the first entry matching the app version is read.
			foreach(var j in jsonDictionary["version"] as List<object>) {
				var v = j as Dictionary<string, object>;
				if(!appVersion.Equals(v ["version"].ToString())) continue;

				// Only the exact string "true" sets the flag.
				if(v ["force_update_flag"].ToString().Equals("true")) {
					force_update_flag = true;
				}
				break;
			}


			// True when the stored version differs from the app's, for example stored 1.0.0 after
			// an update to 1.1.0, or when the force flag is set.
			if(!bundleVersion.Equals(appVersion) || force_update_flag) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Joins the first three dot-separated parts, three digits each, a missing part as 0:
		/// 1.2.3 becomes 1002003, so a later version gives a larger number.
		/// </summary>
		public static int ConvertCompareInteger(string bundleVersion){
			char[] splitter = { '.' };
			string[] vArray = bundleVersion.Split (splitter);
			int v = 0;
			for (int i = 0; i < 3; i++) {
				v = v * 1000 + (i < vArray.Length ? int.Parse (vArray[i]) : 0);
			}
			return v;
		}
	}
}
