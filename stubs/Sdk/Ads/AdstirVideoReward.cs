// Stand-in for AdStir's rewarded video for Unity (AdstirVideoReward). Init names the media and its
// spots; Load answers OnLoad a frame later (OnFailToLoad for a spot not given to Init); Show plays a
// loaded video: the app pauses (OnApplicationPause(true) to every behaviour), and on the next frame
// the video has been watched: OnComplete, OnClose, then the app resumes (OnApplicationPause(false)).
// Showing a spot that is not loaded does nothing but log.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdstirVideoReward
{
    public static Action<int> OnLoad;
    public static Action<int> OnFailToLoad;
    public static Action<int> OnComplete;
    public static Action<int> OnCancel;
    public static Action<int> OnClose;

    static string _media;
    static readonly HashSet<int> _spots = new HashSet<int>();
    static readonly HashSet<int> _loaded = new HashSet<int>();

    public static void Init(string media, int[] spots)
    {
        _media = media;
        _spots.Clear();
        _loaded.Clear();
        foreach (int spot in spots)
        {
            _spots.Add(spot);
        }
        Debug.Log("AdStir: init media " + media + ", spots " + string.Join(",", spots));
    }

    public static void Load(int spot)
    {
        Scheduler.Later(() =>
        {
            if (_media == null || !_spots.Contains(spot))
            {
                Debug.Log("AdStir: spot " + spot + " failed to load (not initialised)");
                Call(OnFailToLoad, spot);
                return;
            }
            _loaded.Add(spot);
            Call(OnLoad, spot);
        });
    }

    public static void Show(int spot)
    {
        if (!_loaded.Remove(spot))
        {
            Debug.Log("AdStir: spot " + spot + " has no loaded video to show");
            return;
        }
        Debug.Log("AdStir: showing the video of spot " + spot);
        Scheduler.SendApplicationPause(true);
        Scheduler.Later(() =>
        {
            try
            {
                Call(OnComplete, spot);
                Call(OnClose, spot);
            }
            finally
            {
                Scheduler.SendApplicationPause(false);
            }
        });
    }

    static void Call(Action<int> listener, int spot)
    {
        if (listener != null)
        {
            listener(spot);
        }
    }
}
