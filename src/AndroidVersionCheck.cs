/*
 * Reads the app's Android version name through JNI: the current Unity activity yields the
 * application context, whose package manager returns the PackageInfo for this package.
 */
using UnityEngine;

public class AndroidVersionCheck
{
    public AndroidVersionCheck()
    {
    }

    public static string GetAppVersionName_Android()
    {

        AndroidJavaObject packageInfo = GetPackageInfo();
        return packageInfo.Get<string>("versionName");
    }

    public static AndroidJavaObject GetPackageInfo()
    {

        AndroidJavaObject activity;
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        activity = up.GetStatic<AndroidJavaObject>("currentActivity");

        AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");

        AndroidJavaObject packageManager = context.Call<AndroidJavaObject>("getPackageManager");
        // The package name comes from the same context, so the returned info describes this app
        // itself.
        return packageManager.Call<AndroidJavaObject>("getPackageInfo", context.Call<string>("getPackageName"), packageManager.GetStatic<int>("GET_ACTIVITIES"));
    }
}
