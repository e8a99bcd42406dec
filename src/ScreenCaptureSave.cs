using UnityEngine;
using System.Runtime.InteropServices;

public class ScreenCaptureSave : MonoBehaviour {
	
	[DllImport ("__Internal", EntryPoint = "_WriteImageToAlbum")]
	private static extern void _WriteImageToAlbum(string path);

	/// <summary>
	/// ファイル名を受け取ってギャラリー上から参照できるように登録する。
	/// </summary>
	/// <param name="fileName">ギャラリー上から見れるように登録するファイルの名前 (DCIM フォルダ直下からの絶対パスで指定)</param>
	public static void ScanMedia(string fileName)
	{
#if UNITY_EDITOR		 
#elif UNITY_ANDROID
		using (AndroidJavaClass JCurrentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (AndroidJavaObject JActivity = JCurrentActivity.GetStatic<AndroidJavaObject>("currentActivity"))

		using (AndroidJavaObject context = JActivity.Call<AndroidJavaObject>("getApplicationContext"))
		using (AndroidJavaClass scanner = new AndroidJavaClass("android.media.MediaScannerConnection"))
		using (AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment"))
		using (AndroidJavaObject externalStorageDirectory = environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
		{
			var fileInSdCard = externalStorageDirectory.Call<string>("toString")+ "/DCIM/" + fileName; 
			
			scanner.CallStatic(
				"scanFile",
				context,
				new string[] { fileInSdCard },
				new string[] { "image/png" },
				null);
		}
#endif
	}
	public static void ScanMediaIOS(string filePath){
	}

}
