/*
 * Stores sound volumes and the app version as parameter entries named after its own properties.
 * Those properties serve only as names for DataController's lambdas. Volumes are kept as integers
 * scaled by VolumeToIntFactor_ and are turned back into floats with VolumeToFloatFactor_.
 */
namespace Jallavik.Data{
	using System.Linq.Expressions;
	using UnityEngine;

	/// <summary>
	/// サウンドのボリューム情報Utility
	/// </summary>
	public static class OptionData
	{
		// int型に変換する際に乗算する数
		public static int VolumeToIntFactor_ = 10000000;
		// float型に変換する際に乗算する数
		public static float VolumeToFloatFactor_ = 0.0000001f;

        public static int BGMVolume { get; set; }
        public static int SEVolume { get; set; }

		public static float GetBGMVolume(){			
			// A missing entry defaults to VolumeToIntFactor_, which maps back to a volume of 1.
			int value = DataController.GetPropertyFromMasterData (typeof(OptionData), () => OptionData.BGMVolume, VolumeToIntFactor_);
			float volume = value * VolumeToFloatFactor_;
			return volume;
		}

		public static float GetSEVolume(){			
			float value = DataController.GetPropertyFromMasterData (typeof(OptionData), () => OptionData.SEVolume, VolumeToIntFactor_);
			float volume = value * VolumeToFloatFactor_;
			return volume;
		}

		public static void SetBGMVolume(float volume){
			Debug.Log ("SetBGMVolume:" + volume);
			// The cast truncates toward zero. For example, 0.5 is stored as 5000000 and is read
			// back as about 0.5. Nothing is flushed to disk here.
			int setVolume = (int)(volume * VolumeToIntFactor_);
			DataController.SavePropertyLocalData (typeof(OptionData), () => OptionData.BGMVolume, setVolume.ToString ());
		}

		public static void SetSEVolume(float volume){
			Debug.Log ("SetSEVolume:" + volume);
			int setVolume = (int)(volume * VolumeToIntFactor_);
			DataController.SavePropertyLocalData (typeof(OptionData), () => OptionData.SEVolume, setVolume.ToString ());
		}

        // アプリバージョン
        public static string AppVersion { get; set; }
        public static string GetAppVersionFromLocalData()
        {
            // Returns "0.0.0" until a version has been saved through SetAppVersionToLocalData.
            return DataController.GetPropertyFromMasterData(typeof(OptionData), () => OptionData.AppVersion, "0.0.0");
        }
        public static void SetAppVersionToLocalData(string version)
        {
            Debug.Log("Set App Version : " + version);
            DataController.SavePropertyLocalData(typeof(OptionData), () => OptionData.AppVersion, version);
        }
    }
}
