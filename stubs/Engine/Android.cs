// Stand-in for the Android device behind Unity's AndroidJavaClass/AndroidJavaObject. It answers exactly
// the calls that the game makes: the package's versionName, the external storage directory, the
// gallery's MediaScannerConnection.scanFile, and the Twitter plugin (init, share).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>What the device stand-in has recorded (not part of Unity's API).</summary>
	public static class AndroidDevice
	{
		public const string PackageName = "com.example.game";
		/// <summary>Files registered with the gallery, in order.</summary>
		public static readonly List<string> Gallery = new List<string>();
		/// <summary>Posts made through the Twitter plugin: text and image path.</summary>
		public static readonly List<(string text, string imagePath)> Tweets = new List<(string, string)>();
		public static string StorageRoot => Path.GetFullPath(Application.persistentDataPath + "/../../../..");
	}

	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;
		/// <summary>
		/// Only the class name is kept and the constructor arguments are ignored, whereas Unity
		/// passes them to the Java constructor.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		public T Call<T>(string methodName, params object[] args) => (T)Answer(methodName, args);
		public void Call(string methodName, params object[] args) => Answer(methodName, args);
		public T Get<T>(string fieldName) => (T)Answer(fieldName, null);
		public T CallStatic<T>(string methodName, params object[] args) => (T)Answer(methodName, args);
		public void CallStatic(string methodName, params object[] args) => Answer(methodName, args);
		public T GetStatic<T>(string fieldName) => (T)Answer(fieldName, null);
		/// <summary>
		/// Does nothing here; in Unity, Dispose releases the reference to the Java object.
		/// </summary>
		public void Dispose() { }

		object Answer(string member, object[] args)
		{
			// Static and instance calls, methods and fields all go through one table keyed by
			// class and member name, so this stub does not tell them apart as Unity's JNI calls
			// do.
			switch (className + "." + member)
			{
				case "com.unity3d.player.UnityPlayer.currentActivity": return new AndroidJavaObject("android.app.Activity");
				case "android.app.Activity.getApplicationContext": return new AndroidJavaObject("android.content.Context");
				case "android.content.Context.getPackageManager": return new AndroidJavaObject("android.content.pm.PackageManager");
				case "android.content.Context.getPackageName": return AndroidDevice.PackageName;
				case "android.content.pm.PackageManager.GET_ACTIVITIES": return 1;
				case "android.content.pm.PackageManager.getPackageInfo":
					if ((string)args[0] != AndroidDevice.PackageName) throw new AndroidJavaException("android.content.pm.PackageManager$NameNotFoundException: " + args[0]);
					return new AndroidJavaObject("android.content.pm.PackageInfo");
				case "android.content.pm.PackageInfo.versionName": return Application.version;
				case "android.os.Environment.getExternalStorageDirectory": return new AndroidJavaObject("java.io.File");
				case "java.io.File.toString": return AndroidDevice.StorageRoot;
				case "android.media.MediaScannerConnection.scanFile":
					foreach (string path in (string[])args[1])
					{
						AndroidDevice.Gallery.Add(path);
						Debug.Log("MediaScanner: added " + path + " to the gallery");
					}
					return null;
				case "jp.co.cyberagent.twitterforunity.MyTwitter.init": return null;
				case "jp.co.cyberagent.twitterforunity.MyTwitter.share":
					string text = (string)args[0], image = (string)args[1], target = (string)args[2], success = (string)args[3], failure = (string)args[4];
					bool found = File.Exists(image);
					if (found) { AndroidDevice.Tweets.Add((text, image)); Debug.Log("Twitter: posted \"" + text + "\" with " + image); }
					Scheduler.Later(() => GameObject.Find(target)?.SendMessage(found ? success : failure, found ? "" : "image not found: " + image));
					return null;
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no method or field '" + member + "' in class " + className);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }
}

namespace UnityEngine.SocialPlatforms
{
	public enum TimeScope { Today, Week, AllTime }
}
